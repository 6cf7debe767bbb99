namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_CONSUMOS (one article the customer took in the dates).
    /// </summary>
    public interface IDAME_CONSUMOS
    {
        string? GAART_COD { get; }
        string? GAART_DES { get; }
        string? GAART_DES_DES { get; }
        decimal? CANTIDAD_TOTAL { get; }
        string? GGALBTIP_COD_ULT_CONSUMO { get; }
        int? N_ALBARAN_ULT_CONSUMO { get; }
        DateTime? F_ULT_CONSUMO { get; }
        decimal? CANTIDAD_ULT_CONSUMO { get; }
        decimal? PR_PRECIO_ULT_CONSUMO { get; }
        decimal? CANTIDADDISPONIBLE { get; }
        string? DISPONIBILIDAD { get; }
        DateTime? F_DISPONIBLE { get; }
        string? IMAGEN { get; }
        string? COLOR { get; }
        string? COLORRGB { get; }
        string? TALLA { get; }
        string? CLASIFPROD1 { get; }
        string? CLASIFPROD2 { get; }
        string? CLASIFPROD3 { get; }
        string? CLASIFPROD4 { get; }
        string? CLASIFPROD5 { get; }
        string? MONEDAS_COD { get; }
        string? MONEDAS_DES { get; }
        string? MONEDAS_ISO { get; }
        decimal? MES_MOV { get; }
    }
}
