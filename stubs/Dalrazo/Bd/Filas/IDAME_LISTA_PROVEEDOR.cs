/*
 * Nullable getter columns of a DAME_LISTA_PROVEEDOR supplier; DAME_LISTA_CLIENTES rows extend this
 * interface with six more columns.
 */
namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_LISTA_PROVEEDOR (a supplier with its business name, main address and default payment condition).
    /// </summary>
    public interface IDAME_LISTA_PROVEEDOR
    {
        int? GGCLIPR_COD { get; }
        string? GGCLIPR_NOM { get; }
        string? RSOCIAL_COD { get; }
        string? RSOCIAL_NOM { get; }
        string? NOMBRE_REGISTRO { get; }
        string? GGESTADO_COD { get; }
        string? GGESTADO_DES { get; }
        string? WEB { get; }
        DateTime? F_ULT_OPE { get; }
        string? GGMENVIO_COD { get; }
        string? GGMENVIO_DES { get; }
        string? MONEDAS_COD { get; }
        string? MONEDAS_DES { get; }
        string? MONEDAS_TARIF_COD { get; }
        string? MONEDAS_TARIF_DES { get; }
        string? MONEDAS_TARIF_ISO { get; }
        string? IDIOMAS_COD { get; }
        string? IDIOMAS_DES { get; }
        string? EMP_MASTER { get; }
        string? EMP_MASTER_DES { get; }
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
        string? TELEFONOS { get; }
        string? E_MAIL { get; }
        string? TELEFAX { get; }
        string? RSOCCONDI_DEF { get; }
        string? DESCRIP { get; }
        string? FPAGO_COD { get; }
        string? FPAGO_DES { get; }
        int? DIAPAG1 { get; }
        int? DIAPAG2 { get; }
        int? DIAPAG3 { get; }
        int? DIAPAG4 { get; }
        string? FIN_MES_SN { get; }
    }
}
