namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_LISTA_PAISES.
    /// </summary>
    public interface IDAME_LISTA_PAISES
    {
        string? PAISES_COD { get; }
        string? PAISES_NOM { get; }
    }
}
