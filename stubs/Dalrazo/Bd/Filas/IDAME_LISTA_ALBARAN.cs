/*
 * Nullable getter columns of a DAME_LISTA_ALBARAN delivery note header, including its IMPORTE_
 * amounts.
 */
namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_LISTA_ALBARAN: a delivery note header with its names and amounts.
    /// </summary>
    public interface IDAME_LISTA_ALBARAN
    {
        string? GGALBTIP_COD { get; }
        string? GGALBTIP_DES { get; }
        int? N_ALBARAN { get; }
        int? GGCLIPR_COD { get; }
        string? GGCLIPR_NOM { get; }
        int? GVAGENTE_COD { get; }
        string? GVAGENTE_NOM { get; }
        DateTime? F_ALBARAN { get; }
        string? GGESTADO_COD { get; }
        string? GGESTADO_DES { get; }
        string? RSOCIAL_COD { get; }
        string? RSOCIAL_NOM { get; }
        string? GGMENVIO_COD { get; }
        string? GGMENVIO_DES { get; }
        string? PORTPAG { get; }
        string? ATTE { get; }
        string? MONEDAS_COD { get; }
        string? MONEDAS_DES { get; }
        decimal? IMPORTE_LINEAS { get; }
        decimal? IMPORTE_DTO { get; }
        decimal? IMPORTE_IMPU { get; }
        decimal? IMPORTE_TOTAL { get; }
        string? HIST_SN { get; }
        string? SU_REF_ALB { get; }
        string? CLASIFCLI1 { get; }
        string? CLASIFCLI2 { get; }
        string? CLASIFCLI3 { get; }
        string? COMENTARIO { get; }
        decimal? IMPORTE_REC { get; }
        string? MONEDAS_ISO { get; }
    }
}
