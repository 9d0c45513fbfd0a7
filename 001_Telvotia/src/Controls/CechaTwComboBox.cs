/*
 * Fills the combo with sl_CechaTw ids and names, ordered by name, through FillWithQuery.
 */
namespace Telvotia.Controls
{
    public class CechaTwComboBox : TworDBComboBox
    {
        public void FillBezDowolnego()
        {
            FillWithQuery("SELECT ctw_Id, ctw_Nazwa FROM sl_CechaTw ORDER BY ctw_Nazwa", "ctw_Id", "ctw_Nazwa", "", "");
        }
    }
}
