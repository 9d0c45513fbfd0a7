/*
 * Wraps the standard date picker as a TworControl. The picker's value is read back as an
 * eight-character year-month-day string, and a value written to it must be a boxed DateTime.
 */
namespace Telvotia.Controls
{
    using System;
    using System.Windows.Forms;

    internal class TworDate : DateTimePicker, TworControl
    {
        public string _strTag;

        public void setSpecialTag(string strTag)
        {
            this._strTag = strTag;
        }

        public string GetSpecialTag()
        {
            return this._strTag;
        }

        /// <summary>
        /// Gives four year digits, then two month digits, then two day digits, with no separators;
        /// the time part is dropped.
        /// </summary>
        public object GetCurrentVal()
        {
            return base.Value.ToString("yyyyMMdd");
        }

        /// <summary>
        /// A value that is not a DateTime makes the cast throw, and so does a date outside the
        /// picker's allowed range; either error is logged to Errors.txt and the picker keeps its
        /// previous date.
        /// </summary>
        public void SetCurrentVal(object value)
        {
            try
            {
                base.Value = (DateTime)value;
            }
            catch (Exception exception)
            {
                TworLog.getInstance().SimpleWriteToLogAppend("błąd przypisywania wartości na kontrolce do daty " + exception.Message, "Errors.txt", TworLog.LOG_ERROR, true);
            }
        }
    }
}
