/*
 * Contract for a named field part whose value is set and read as a string.
 */
namespace Telvotia.Controls
{
    public interface TworObjectPart
    {
        void Initialize(string strFieldName, object defValue);
        string GetValue();
        void SetValue(string strVal);
        string GetFieldName();
    }
}
