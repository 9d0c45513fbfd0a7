/*
 * Builds a table of product fields available for import, keyed by column name with a display label
 * as the value. Fixed text fields come first. After them come up to eight custom fields and up to
 * eight net/gross price pairs named in tw_Parametr, and last the group and feature entries.
 */
using Telvotia.DBUtils;
using System.Collections;
using System.Data;
using System.Data.SqlClient;

namespace Telvotia
{
    public class ImporterClass
    {
        /// <summary>
        /// Filled by InitTowary, which replaces any earlier table.
        /// </summary>
        public Hashtable _Towary;
        public Hashtable _Kontrahenci;
    
        /// <summary>
        /// Reads only the first tw_Parametr row, so that table needs at least one row.
        /// Hashtable.Add throws on a repeated key, which the distinct key names here avoid.
        /// </summary>
        public void InitTowary(SqlConnection conn)
        {
            _Towary = new Hashtable();
            _Towary.Add("tw_Nazwa","Nazwa");
            _Towary.Add("tw_Symbol","Symbol");
            _Towary.Add("tw_Opis","Opis");
            _Towary.Add("tw_Charakterystyka","Charakterystyka");
            DataTable tabRozmaitosci=Sql.TableFromQuery("SELECT twp_Nazwa1,twp_Nazwa2,twp_Nazwa3,twp_Nazwa4,twp_Nazwa5,twp_Nazwa6,twp_Nazwa7,twp_Nazwa8 from tw_Parametr", conn);
            // An empty name skips its slot. If twp_Nazwa3 holds "Kolor", the key tw_Pole3 gets the
            // label "Pole własne Kolor".
            for(int i1=1;i1<=8;i1++)
                if (tabRozmaitosci.Rows[0]["twp_Nazwa"+i1.ToString()].ToString().Length>0)
                     _Towary.Add("tw_Pole"+i1.ToString(),"Pole własne "+tabRozmaitosci.Rows[0]["twp_Nazwa"+i1.ToString()].ToString());

            DataTable tabCeny=Sql.TableFromQuery("SELECT twp_NazwaCeny1,twp_NazwaCeny2,twp_NazwaCeny3,twp_NazwaCeny4,twp_NazwaCeny5,twp_NazwaCeny6,twp_NazwaCeny7,twp_NazwaCeny8 from tw_Parametr", conn);
            // Each named price slot adds two keys. The name "X" in slot 2 gives tc_CenaNetto2 as
            // "Cena X netto" and tc_CenaBrutto2 as "Cena X brutto".
            for(int i2=1;i2<=8;i2++)
                if (tabCeny.Rows[0]["twp_NazwaCeny" + i2.ToString()].ToString().Length > 0)
                {
                    _Towary.Add("tc_CenaNetto" + i2.ToString(), "Cena " + tabCeny.Rows[0]["twp_NazwaCeny" + i2.ToString()].ToString() + " netto");
                    _Towary.Add("tc_CenaBrutto" + i2.ToString(), "Cena " + tabCeny.Rows[0]["twp_NazwaCeny" + i2.ToString()].ToString() + " brutto");
                }
            _Towary.Add("Grupa","Grupa");
            _Towary.Add("Cecha1","Cecha 1");
            _Towary.Add("Cecha2","Cecha 2");
            _Towary.Add("Cecha3","Cecha 3");
            _Towary.Add("Cecha4","Cecha 4");
        }
    }
}
