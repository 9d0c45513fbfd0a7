// Zastępnik (stand-in) interfejsu ZestManLib.IZestawienieComDane: obiekt, który program zestawień Subiekta (gospodarz)
// przekazuje wtyczce. Connection to połączenie ADO (ADODB.Connection) do bazy podmiotu.
namespace ZestManLib
{
    public interface IZestawienieComDane
    {
        object Connection { get; }
    }
}
