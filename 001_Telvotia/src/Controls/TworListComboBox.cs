/*
 * Fills a TworCombobox from one string of alternating caption and value fields separated by '#'.
 * Each pair becomes a ControlItem added in order.
 */
using System;

namespace Telvotia.Controls
{
    public class TworListComboBox : TworCombobox
    {
        /// <summary>
        /// Trace for "A#1#B#2": caption "A" and value "1", with the rest "B#2"; then caption "B",
        /// and "2" has no '#', so it is the last value and the loop stops. A trailing '#' ("A#1#")
        /// empties the string, which ends the loop. A caption with no following '#' makes
        /// Substring(0, -1) throw.
        /// </summary>
        public void FillWithStr(string strLista)
        {
            string strCaption;
            string strValue;
            Boolean bKoniec = false;
            while (strLista != "" && !bKoniec) 
            {
                strCaption =strLista.Substring(0,strLista.IndexOf("#"));
                strLista = strLista.Substring( strLista.IndexOf("#")+1);
                if (strLista.IndexOf("#") >= 0)
                {
                    strValue =strLista.Substring(0, strLista.IndexOf("#"));
                }
                else
                { 
                    strValue=strLista;
                    // Set when the value field had no closing '#', which marks the final pair.
                    bKoniec=true;
                }
                if (!bKoniec)
                    strLista = strLista.Substring(strLista.IndexOf("#") + 1);



                ControlItem item = new ControlItem();
                item.Caption = strCaption;
                item.Value = strValue;
                this.AddItem(item);
                }
        }
    }
}
