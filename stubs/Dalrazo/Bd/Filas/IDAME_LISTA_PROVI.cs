namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_LISTA_PROVI.
    /// </summary>
    public interface IDAME_LISTA_PROVI
    {
        string? PAISES_COD { get; }
        string? PAISES_NOM { get; }
        string? PROVI_COD { get; }
        string? PROVI_NOM { get; }
    }
}
