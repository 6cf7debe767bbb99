/*
 * Nullable columns of a DAME_LISTA_POBLAC row.
 */
namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_LISTA_POBLAC.
    /// </summary>
    public interface IDAME_LISTA_POBLAC
    {
        string? PAISES_COD { get; }
        string? PAISES_NOM { get; }
        string? PROVI_COD { get; }
        string? PROVI_NOM { get; }
        string? POBLAC_COD { get; }
        string? POBLAC_NOM { get; }
        string? COD_POSTAL { get; }
    }
}
