/*
 * Label that hands out its text as its current value and keeps a separate string tag, so code
 * written against TworControl can treat it like the input controls.
 */
namespace Telvotia.Controls
{
    public class TworLabel: System.Windows.Forms.Label, TworControl
    {
        public string _strTag;


        public void setSpecialTag(string strTag)
        {
            this._strTag = strTag;
        }
        public string GetSpecialTag()
        {
            return _strTag;
        }

        public object GetCurrentVal()
        {
            return this.Text;
        }

        public void SetCurrentVal(object value)
        {
            this.Text = value.ToString();
        }



         public TworLabel():base()
        {

        }
    }
}
