/*
 * Holds a caption with two untyped values. Until they are set, the caption reads "No Caption Set"
 * and both values are a boxed integer 0, not null, so readers can call ToString on them without a
 * null check.
 */
namespace Telvotia
{
    public class ControlItem
    {
        private string _Caption = "No Caption Set";
        private object _Value = 0;
        private object _Value2 = 0;

        public string Caption
        {
            get
            {
                return this._Caption;
            }
            set
            {
                this._Caption = value;
            }
        }

        public object Value
        {
            get
            {
                return this._Value;
            }
            set
            {
                this._Value = value;
            }
        }

        public object Value2
        {
            get
            {
                return this._Value2;
            }
            set
            {
                this._Value2 = value;
            }
        }
    }
}
