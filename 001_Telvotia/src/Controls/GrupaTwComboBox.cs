/*
 * Fills the combo with sl_GrupaTw ids and names, ordered by name, through FillWithQuery.
 */
namespace Telvotia.Controls
{
    public class GrupaTwComboBox : TworDBComboBox
    {
        public void FillBezDowolnego()
        {
            FillWithQuery("SELECT grt_Id, grt_Nazwa FROM sl_GrupaTw ORDER BY grt_Nazwa", "grt_Id", "grt_Nazwa", "", "");
        }
    }
}
