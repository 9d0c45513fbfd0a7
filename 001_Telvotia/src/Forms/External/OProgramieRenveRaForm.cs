namespace Telvotia.Forms.External
{
    /// <summary>
    /// Informacje o programie dla Utlis.ShowCreditsSoftService - to samo okno co OProgramieForm
    /// </summary>
    public class OProgramieRenveRaForm : OProgramieForm
    {
        public OProgramieRenveRaForm()
        {
            _strFormName = "OProgramieRenveRaForm";
        }
    }
}
