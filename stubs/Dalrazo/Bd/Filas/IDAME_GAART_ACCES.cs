namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_GAART_ACCES.
    /// </summary>
    public interface IDAME_GAART_ACCES
    {
        string? GAART_COD { get; }
        string? DESCRIP { get; }
        string? GAARTDES_DES { get; }
        string? GAARTDES_ENRIQ { get; }
        decimal? PRECIO { get; }
        decimal? DESCUENTO { get; }
        decimal? CANTIDADDISPONIBLE { get; }
        string? DISPONIBILIDAD { get; }
        DateTime? F_DISPONIBLE { get; }
        string? IMAGEN { get; }
        decimal? PR_NETO { get; }
    }
}
