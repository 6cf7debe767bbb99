namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_LISTA_VTOS: a due date of an invoice with its invoice, customer and state.
    /// </summary>
    public interface IDAME_LISTA_VTOS
    {
        int? N_SEC { get; }
        DateTime? F_VCTO { get; }
        decimal? I_MONEMP { get; }
        string? TEFECT_COD { get; }
        string? TEFECT_DES { get; }
        string? CFESTADO_COD { get; }
        string? CFESTADO_DES { get; }
        string? FACTUTIPO_COD { get; }
        string? FACTUTIPO_DES { get; }
        int? N_FACTURA { get; }
        DateTime? F_FACTURA { get; }
        string? S_FACTURA { get; }
        int? GGCLIPR_COD { get; }
        string? GGCLIPR_NOM { get; }
        string? RSOCIAL_COD { get; }
        string? RSOCIAL_NOM { get; }
        string? SITUACION { get; }
        string? MONEDAS_COD { get; }
        string? MONEDAS_DES { get; }
    }
}
