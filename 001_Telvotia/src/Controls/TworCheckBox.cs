/*
 * Checkbox that reports its checked state as the integer 1 or 0 through the TworControl value
 * methods, and stores a free-form string tag.
 */
using System;
using System.Windows.Forms;

namespace Telvotia.Controls
{
    public class TworCheckBox : CheckBox,TworControl
    {
        public string _strTag;

        #region TworControl Members

        public void setSpecialTag(string strTag)
        {
            _strTag = strTag;
        }

        public string GetSpecialTag()
        {
            return _strTag;
        }
       public object GetCurrentVal()
        {
            if (this.Checked)
                return 1;
            else
                return 0;
        }
        /// <summary>
        /// Only a value whose ToString() is exactly "1" checks the box; anything else, such as
        /// "true", unchecks it. A null value throws inside the try, and the exception is swallowed,
        /// so the state stays unchanged.
        /// </summary>
        public void SetCurrentVal(object value)
        {
            try
            {

                if (value.ToString() == "1")
                    this.Checked = true;
                else
                    this.Checked = false;

            }
            catch (Exception) { }
        }



        #endregion
    }
}
