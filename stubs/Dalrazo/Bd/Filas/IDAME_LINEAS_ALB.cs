namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_LINEAS_ALB: a delivery note line with its names and amount.
    /// </summary>
    public interface IDAME_LINEAS_ALB
    {
        string? N_LIN { get; }
        string? GAART_COD { get; }
        string? GAART_DES { get; }
        string? DESCRIP { get; }
        string? GAALMNOM_COD { get; }
        string? GAALMNOM_DES { get; }
        decimal? C_UNI1 { get; }
        string? GAUNITIP_UNI1 { get; }
        string? GAUNITIP_UNI1_DES { get; }
        decimal? PR_PRECIO { get; }
        decimal? PJ_DTOMED { get; }
        decimal? IMPORTE { get; }
        string? HIST_SN { get; }
        string? MONEDAS_COD { get; }
        string? MONEDAS_DES { get; }
        string? MONEDAS_ISO { get; }
    }
}
