/*
 * Nullable getter columns of a DAME_LISTA_FACTURA invoice header: its amounts, the next due date
 * and amount, and the address fields.
 */
namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_LISTA_FACTURA: an invoice header with its names, amounts, next due date and address.
    /// </summary>
    public interface IDAME_LISTA_FACTURA
    {
        string? FACTUTIPO_COD { get; }
        string? FACTUTIPO_DES { get; }
        int? N_FACTURA { get; }
        int? GGCLIPR_COD { get; }
        string? GGCLIPR_NOM { get; }
        int? GVAGENTE_COD { get; }
        string? GVAGENTE_NOM { get; }
        string? S_FACTURA { get; }
        DateTime? F_FACTURA { get; }
        string? RSOCIAL_COD { get; }
        string? RSOCIAL_NOM { get; }
        string? MONEDAS_COD { get; }
        string? MONEDAS_DES { get; }
        decimal? IMPORTE_LINEAS { get; }
        decimal? IMPORTE_DTO { get; }
        decimal? IMPORTE_IMPU { get; }
        decimal? IMPORTE_TOTAL { get; }
        decimal? IMPORTE_PDTE { get; }
        string? HIST_SN { get; }
        string? FPAGO_COD { get; }
        string? FPAGO_DES { get; }
        string? TEFECT_COD { get; }
        string? TEFECT_DES { get; }
        string? CONTABILIZADA { get; }
        DateTime? F_PROX_VCTO { get; }
        decimal? IMPORTE_PROX_VCTO { get; }
        string? RSOCDIR_COD { get; }
        string? RSOCDIR_NOM { get; }
        string? DIR { get; }
        string? COD_POSTAL { get; }
        string? POBLAC_COD { get; }
        string? POBLAC_NOM { get; }
        string? PROVI_COD { get; }
        string? PROVI_NOM { get; }
        string? PAISES_COD { get; }
        string? PAISES_NOM { get; }
        string? TELEFONO { get; }
        string? EMAIL { get; }
        string? TELEFAX { get; }
        decimal? IMPORTE_REC { get; }
        string? MONEDAS_ISO { get; }
    }
}
