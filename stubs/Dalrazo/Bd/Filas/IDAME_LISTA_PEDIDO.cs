/*
 * Nullable getter columns of a DAME_LISTA_PEDIDO order header, with names beside its codes and its
 * amounts.
 */
namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_LISTA_PEDIDO: an order header (sales or purchase) with its names and amounts.
    /// </summary>
    public interface IDAME_LISTA_PEDIDO
    {
        string? GGPEDTIP_COD { get; }
        string? GGPEDTIP_DES { get; }
        int? N_PEDIDO { get; }
        int? GGCLIPR_COD { get; }
        string? GGCLIPR_NOM { get; }
        int? GVAGENTE_COD { get; }
        string? GVAGENTE_DES { get; }
        DateTime? F_PED { get; }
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
        string? MONEDAS_ISO { get; }
        decimal? IMPORTE_LINEAS { get; }
        decimal? IMPORTE_DTO { get; }
        decimal? IMPORTE_REC { get; }
        decimal? IMPORTE_IMPU { get; }
        decimal? IMPORTE_TOTAL { get; }
        string? HIST_SN { get; }
        string? SU_REF_PED { get; }
        string? CLASIFCLI1 { get; }
        string? CLASIFCLI2 { get; }
        string? CLASIFCLI3 { get; }
        string? CLASIFPRO1 { get; }
        string? CLASIFPRO2 { get; }
        string? CLASIFPRO3 { get; }
        string? COMENTARIO { get; }
    }
}
