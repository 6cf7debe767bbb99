/*
 * Nullable getter columns of a DAME_LISTA_OFERTA header and its amounts.
 */
namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_LISTA_OFERTA.
    /// </summary>
    public interface IDAME_LISTA_OFERTA
    {
        string? GGOFETIP_COD { get; }
        string? GGOFETIP_DES { get; }
        int? N_OFE { get; }
        int? N_REVISION { get; }
        int? GGCLIPR_COD { get; }
        string? GGCLIPR_NOM { get; }
        int? GVAGENTE_COD { get; }
        string? GVAGENTE_DES { get; }
        DateTime? F_OFE { get; }
        string? GGESTADO_COD { get; }
        string? GGESTADO_DES { get; }
        string? RSOCIAL_COD { get; }
        string? RSOCIAL_NOM { get; }
        string? MONEDAS_COD { get; }
        string? MONEDAS_DES { get; }
        decimal? IMPORTE_LINEAS { get; }
        decimal? IMPORTE_DTO { get; }
        decimal? IMPORTE_TOTAL { get; }
        string? HIST_SN { get; }
        string? SU_REF_OFE { get; }
        string? CLASIFCLI1 { get; }
        string? CLASIFCLI2 { get; }
        string? CLASIFCLI3 { get; }
        string? COMENTARIO { get; }
        decimal? IMPORTE_REC { get; }
        decimal? IMPORTE_IMPUESTO { get; }
        string? MONEDAS_ISO { get; }
        string? PORTPAG { get; }
    }
}
