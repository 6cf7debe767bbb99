/*
 * Nullable getter columns of a DAME_LIN_CARRITO cart line.
 */
namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_LIN_CARRITO.
    /// </summary>
    public interface IDAME_LIN_CARRITO
    {
        int? N_ITEM { get; }
        string? GAART_COD { get; }
        string? GAART_DES { get; }
        string? DESCRIP { get; }
        decimal? C_UNI1 { get; }
        string? GAUNITIP_UNI1 { get; }
        string? GAUNITIP_UNI1_DES { get; }
        decimal? PR_PRECIO { get; }
        decimal? PJ_DTOMED { get; }
        decimal? IMPORTE { get; }
        DateTime? F_ENTRPREV { get; }
        decimal? PR_NETO { get; }
        string? MONEDAS_COD { get; }
        string? MONEDAS_DES { get; }
        string? MONEDAS_ISO { get; }
    }
}
