namespace Telvotia.Controls
{
    public class MagazynComboBox : TworDBComboBox
    {
        // -1 = wszystkie magazyny (zapytania czytają "#MAGAZYN# = -1" jako dowolny magazyn)
        public void Fill()
        {
            FillWithQuery("SELECT mag_Id, mag_Nazwa FROM sl_Magazyn ORDER BY mag_Symbol", "mag_Id", "mag_Nazwa", "(wszystkie)", "");
        }
    }
}
