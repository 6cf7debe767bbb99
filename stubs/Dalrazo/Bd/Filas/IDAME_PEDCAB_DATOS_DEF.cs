namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_PEDCAB_DATOS_DEF: the defaults of a new order for a customer.
    /// </summary>
    public interface IDAME_PEDCAB_DATOS_DEF
    {
        string? GGPEDTIP_COD { get; }
        string? GGPEDTIP_DES { get; }
        string? GGCLIPR_NOM { get; }
        DateTime? F_PED { get; }
        string? RSOCDIR_ENV { get; }
        string? RSOCDIR_FAC { get; }
        string? GGESTADO_COD { get; }
        string? GGESTADO_DES { get; }
        string? MONEDAS_COD { get; }
        string? MONEDAS_DES { get; }
        string? MONEDAS_ISO { get; }
    }
}
