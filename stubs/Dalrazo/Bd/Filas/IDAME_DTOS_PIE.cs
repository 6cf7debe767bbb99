namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_DTOS_PIE.
    /// </summary>
    public interface IDAME_DTOS_PIE
    {
        string? GGDTOTIP_COD { get; }
        string? GGDTOTIP_DES { get; }
        decimal? BASE { get; }
        decimal? PJ_DTO { get; }
        decimal? IMPORTE { get; }
        string? MONEDAS_COD { get; }
        string? MONEDAS_DES { get; }
        string? MONEDAS_ISO { get; }
    }
}
