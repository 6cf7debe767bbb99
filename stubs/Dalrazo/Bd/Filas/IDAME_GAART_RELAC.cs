namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_GAART_RELAC.
    /// </summary>
    public interface IDAME_GAART_RELAC
    {
        string? GAART_COD { get; }
        string? GAART_DES { get; }
        string? GAARTDES_DES { get; }
        string? GAARTDES_ENRIQ { get; }
        decimal? PR_PRECIO { get; }
        decimal? DESCUENTO { get; }
        decimal? CANTIDADDISPONIBLE { get; }
        string? DISPONIBILIDAD { get; }
        string? IMAGEN { get; }
        DateTime? F_DISPONIBLE { get; }
        decimal? PR_NETO { get; }
    }
}
