namespace Telvotia.Controls
{
    using System.Windows.Forms;
    using Telvotia;
    using Telvotia.DBUtils;

    public interface TworControl
    {
        string GetSpecialTag();
        object GetCurrentVal();
        void SetCurrentVal(object value);
    }
}
