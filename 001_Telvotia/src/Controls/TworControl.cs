/*
 * Defines one get/set contract for form widgets, plus WinForms controls that each map their own
 * state to a single value. The text box uses its Text, and the date picker uses an 8-digit
 * year-month-day string. The checked list uses a comma-joined list of ticked item values, and the
 * combo box uses the selected item's Value. The list and combo controls hold ControlItem objects,
 * which show their Caption and are matched on their Value. TworTextBoxObj adds a field-name tag
 * and a quoted value, so the text box also serves the TworObjectPart contract.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlClient;

namespace Telvotia.Controls
{
	/// <summary>
	/// Bazowy interfejs dla wszelkich kontrolek 
	/// </summary>
	public interface TworControl
	{
		/// <summary>
		/// The tag is whatever setSpecialTag stored; the list and combo controls return an empty
		/// string instead.
		/// </summary>
		string GetSpecialTag();
		object GetCurrentVal();
		void  SetCurrentVal(object value);
	}

	public class TworEmptyControl: TworControl
	{
		/// <summary>
		/// Holds whatever object was last passed to SetCurrentVal, without conversion; it is null
		/// until then.
		/// </summary>
		public object _Value;
		public string _strTag;

		public void setSpecialTag(string strTag)
		{
			_strTag = strTag;
		}
		#region TworControl Members

		public string GetSpecialTag()
		{
			return _strTag;
		}

		public object GetCurrentVal()
		{
			return _Value;
		}

		public void SetCurrentVal(object value)
		{
            _Value = value;
		}

		#endregion
	}




	public class TworTextBox : TextBox, TworControl
	{
        public string _strTag;
        public void setSpecialTag(string strTag)
        {
            this._strTag = strTag;
        }

  		#region TworControl Members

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
            // Value must not be null, because ToString is called on it directly.
            this.Text = value.ToString();
		}
        

		#endregion
	}




	public class TworTextBoxObj : TworTextBox, TworObjectPart
	{
		/// <summary>
		/// The tag must be set before the value, because GetFieldName reads it back as the field
		/// name.
		/// </summary>
		public void Initialize(string strFieldName, object defValue)
		{
			setSpecialTag(strFieldName);
			SetCurrentVal(defValue);
		}

		#region TworObjectPart Members

		public string GetValue()
		{
			// Wraps the current text in single quotes, so text abc becomes 'abc'.
			return "'" + GetCurrentVal() +"'";
		}

		public void SetValue(string strVal)
		{
			SetCurrentVal(strVal);
		}

		public string GetFieldName()
		{
			return GetSpecialTag();
		}

		#endregion
    }



	public class TworDateTimePicker : DateTimePicker, TworControl
	{
        public string _strTag;
        public void setSpecialTag(string strTag)
        {
            this._strTag = strTag;
        }

 		#region TworControl Members

		public string GetSpecialTag()
		{
			return this._strTag;
		}

		public object GetCurrentVal()
		{
            // Formats the date as year, month and day digits with no separators, the same shape
            // SetCurrentVal accepts back.
            return Value.ToString("yyyyMMdd");
		}

		public void SetCurrentVal(object value)
		{
            try
            {
                
                // A string must be in the same 8-digit form. The dash goes in at 4 and then at 7,
                // because the first insert shifts the text by one, which gives yyyy-MM-dd for
                // DateTime.Parse. Any other object is cast to DateTime. On failure the error goes
                // to Errors.txt and the picker keeps its previous date.
                if (value.GetType().ToString() == "System.String")
                {
                    string s1 = value.ToString().Insert(4, "-");
                    s1 = s1.Insert(7, "-");
                    this.Value = DateTime.Parse(s1);
                }
                else
                    this.Value = (DateTime)value;
            }
            catch (Exception e)
            {
                 TworLog.getInstance().SimpleWriteToLogAppend("Error in SetCurrentVal for DateTimePicker " + value + e.Message,"Errors.txt",TworLog.LOG_ERROR,true);
            }
		}

		#endregion
	}




	public class TworCheckListBox : CheckedListBox, TworControl
	{
        public TworCheckListBox()
        {
            // Items are ControlItem objects, so the list shows their Caption property.
            this.DisplayMember = "Caption";
        }

		public void AddItem(ControlItem item)
		{
			this.Items.Add(item);
		}

		public void AddItem(string display, int value)
		{
			ControlItem ci = new ControlItem();
			ci.Caption = display;
			ci.Value = value;
			this.Items.Add(ci);
		}

		public void AddItem(string display, string value)
		{
			ControlItem ci = new ControlItem();
			ci.Caption = display;
			ci.Value = value;
			this.Items.Add(ci);
		}

		#region TworControl Members

		public virtual string GetSpecialTag()
		{
			return "";
		}

		/// <summary>
		/// Joins the Value of each ticked item in list order and drops the trailing comma. Ticked
		/// values 3 and 7 give "3,7"; nothing ticked gives "".
		/// </summary>
		public virtual object GetCurrentVal()
		{
			string sVal = "";
			for(int i=0; i< this.Items.Count; i++)
			{
				if (this.GetItemChecked(i))
				{
				ControlItem ci= (ControlItem)this.Items[i];
				sVal += ci.Value.ToString() + ",";
				}
			}
			if (sVal.Length > 0)
				sVal = sVal.Remove(sVal.Length -1);
			return sVal;
		}

		/// <summary>
		/// Ticks the item matching each comma-separated piece and never unticks anything already
		/// ticked; a null value changes nothing. "3,7" calls SelectValue("3") and then
		/// SelectValue("7").
		/// </summary>
		public void SetCurrentVal(object val)
		{
			if (val != null)
			{
				string strCopy = val.ToString();
				while (strCopy.Length > 0)
				{
					int	nCzyPrzecinek = strCopy.IndexOf(","); 
					if (nCzyPrzecinek >= 0)
					{
						SelectValue(strCopy.Substring(0, nCzyPrzecinek));
						strCopy = strCopy.Substring(nCzyPrzecinek + 1);
					}
					else
					{
						SelectValue(strCopy);
						strCopy = "";
					}
				}
			}
		}


		/// <summary>
		/// Compares string forms, so an int Value 3 matches "3". Only the first matching item is
		/// ticked, and any exception during the search is swallowed.
		/// </summary>
		public void SelectValue(object val)
		{
			try
			{
				bool bFound = false;
				for (int i =0; !bFound && i < this.Items.Count; i++)
				{
					object o = this.Items[i];
					ControlItem ci = (ControlItem) o;
					if (ci.Value.ToString() == val.ToString())
					{
	                    bFound = true;
						this.SetItemChecked(i,true);
						break;
					}
				}
			}
			catch (Exception)
			{
			}
		}

		#endregion
	}

	public class TworCombobox : ComboBox, TworControl
	{
		public TworCombobox()
		{
            this.DisplayMember = "Caption";
		}

		public void AddItem(ControlItem item)
		{
			this.Items.Add(item);
		}

		public void AddItem(string display, int value)
		{
			ControlItem ci = new ControlItem();
			ci.Caption = display;
			ci.Value = value;
			this.Items.Add(ci);
		}

		public void AddItem(string display, string value)
		{
			ControlItem ci = new ControlItem();
			ci.Caption = display;
			ci.Value = value;
			this.Items.Add(ci);
		}

		#region TworControl Members

		public virtual string GetSpecialTag()
		{
			return "";
		}

		/// <summary>
		/// With no selection the cast yields null and reading Value throws; the catch turns that
		/// into a null result.
		/// </summary>
		public virtual object GetCurrentVal()
		{
			try
			{
				if (this.Items.Count >0)
				{
					ControlItem ci= (ControlItem)this.SelectedItem;
					return ci.Value;
				}
				return null;
			}
			catch (Exception)
			{
				return null;
			}

		}

		/// <summary>
		/// Has no catch, so a non-empty list with no selected item throws here rather than
		/// returning null.
		/// </summary>
		public virtual object GetCurrentVal2()
		{
			if (this.Items.Count >0)
			{
				ControlItem ci= (ControlItem)this.SelectedItem;
				return ci.Value2;
			}
			return null;

		}
		
		public void SetCurrentVal(object val)
		{
			SelectValue(val);
		}

		public void SelectValue(object val)
		{
			bool bFound = false;
			for (int i =0; !bFound && i < this.Items.Count; i++)
			{
				object o = this.Items[i];
				ControlItem ci = (ControlItem) o;
				// Uses Equals, so the type matters: an int Value 3 does not match the string "3".
				// When nothing matches, the first item is selected.
				if (ci.Value.Equals(val))
				{
                    bFound = true;
					this.SelectedIndex = i;
					break;
				}
			}
			if ((!bFound) && (this.Items.Count >0))
				this.SelectedIndex = 0;
		}

		#endregion
	}

	public class TworSignCombobox : TworCombobox
	{
		public virtual void Fill()
		{
			// The first item's Value is "%", so an unmatched SelectValue falls back to it. The
			// last Value holds two operators separated by a space.
			this.AddItem("(dowolny)","%");
			this.AddItem("mniejszy lub równy","<=");
			this.AddItem("poniżej","<");
			this.AddItem("powyżej",">");
			this.AddItem("równy","=");
			this.AddItem("większy lub równy",">=");
			this.AddItem("z przedziału",">= <=");
		}
	}
    
}
