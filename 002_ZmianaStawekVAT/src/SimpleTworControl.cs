/*
 * Holds one arbitrary value and reports it as text. GetCurrentVal returns the value's ToString()
 * or null when nothing is set, and the explicit TworControl.GetSpecialTag always returns an empty
 * string.
 */
using System.Data.SqlClient;
using System.Windows.Forms;

using Telvotia.Controls;



using Telvotia.DBUtils;

namespace ZmianaStawekVAT
{
	/// <summary>
	/// Summary description for SimpleTworControl.
	/// </summary>

	public class SimpleTworControl:Telvotia.Controls.TworControl
	{
		private object objValue;

		public void SetCurrentVal(object val)
		{
			objValue = val;
		}

		public virtual object GetCurrentVal()
		{
			return objValue == null ? null : objValue.ToString();
		}

		private string GetSpecialTag()
		{
			return "";
		}
		string Telvotia.Controls.TworControl.GetSpecialTag()
		{
			return GetSpecialTag();
		}

	}
}
