/*
 * Nullable columns of a DAME_LISTA_GAARTBUSC row.
 */
namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_LISTA_GAARTBUSC.
    /// </summary>
    public interface IDAME_LISTA_GAARTBUSC
    {
        string? GAART_COD { get; }
        string? GAART_DES { get; }
        string? GAARTDES_DES { get; }
        string? GAARTDES_ENRIQ { get; }
        string? IMAGEN { get; }
    }
}
