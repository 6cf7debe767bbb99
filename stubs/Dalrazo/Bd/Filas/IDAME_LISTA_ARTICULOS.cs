/*
 * Nullable getter columns of a DAME_LISTA_ARTICULOS article; DAME_LISTA_CATALOGO rows extend this
 * interface unchanged.
 */
namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_LISTA_ARTICULOS.
    /// </summary>
    public interface IDAME_LISTA_ARTICULOS
    {
        string? GAART_COD { get; }
        string? GAART_DES { get; }
        string? GAARTDES_DES { get; }
        string? GAARTDES_ENRIQ { get; }
        decimal? PR_PRECIO { get; }
        decimal? DESCUENTO { get; }
        decimal? CANTIDADDISPONIBLE { get; }
        string? DISPONIBILIDAD { get; }
        decimal? CANTIDADVENDIDA { get; }
        DateTime? F_DISPONIBLE { get; }
        string? CLASIFPROD1 { get; }
        string? CLASIFPROD2 { get; }
        string? CLASIFPROD3 { get; }
        string? CLASIFPROD4 { get; }
        string? CLASIFPROD5 { get; }
        string? COLOR { get; }
        string? COLORRGB { get; }
        string? TALLA { get; }
        string? IMAGEN { get; }
        string? MONEDAS_COD { get; }
        string? MONEDAS_DES { get; }
        string? MONEDAS_ISO { get; }
        decimal? PR_NETO { get; }
    }
}
