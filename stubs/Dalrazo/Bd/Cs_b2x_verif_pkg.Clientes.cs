using System.Data;

namespace Dalrazo.Bd;

/// <summary>
/// Stand-in for CS_B2X_VERIF_PKG: checks of customers and suppliers (GGCLIPR), their contacts and
/// business names (RSOCIAL). Codes: 0 correct; the others as each check says.
/// </summary>
public static partial class Cs_b2x_verif_pkg
{
    /// <summary>
    /// 1 when the company group does not exist (EMPRESAS); 2 when the group has no customer or
    /// supplier of the side with the code, or the portal user p_usrnom_cod (when given) does not see it.
    /// </summary>
    public static void VERIF_CLIENTE(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_lado, int? p_ggclipr_cod, string? p_usrnom_cod, out decimal? p_validacion)
    {
        var l_usuarios = p_transaccion.Tabla("USUARIOS").Donde("USRNOM_COD", p_usrnom_cod ?? string.Empty).ToArray();
        var l_clipr = p_transaccion.Clipr(p_empgrupo_cod, p_lado, p_ggclipr_cod).FirstOrDefault();
        p_validacion = !p_transaccion.Tabla("EMPRESAS").Donde("EMPGRUPO_COD", p_empgrupo_cod ?? string.Empty).Any() ? 1
            : l_clipr is null || (l_usuarios.Length > 0 && !l_usuarios.Any(u => Cs_b2x_pkg.VeCliente(l_clipr, u.Lee<string>("TIP_USER"), u.Valor("XXX_COD")))) ? 2
            : 0;
    }

    /// <summary>
    /// 1 when the group has no customer or supplier of the side with the code; 2 when a user of the
    /// profile and code does not see it (a customer only itself, an agent only its customers).
    /// </summary>
    public static void VERIF_CLIENTE_VALI(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_lado, int? p_ggclipr_cod, string? p_usrnom_cod,
        string? p_perfil, int? p_xxx_cod, out decimal? p_validacion)
    {
        var l_clipr = p_transaccion.Clipr(p_empgrupo_cod, p_lado, p_ggclipr_cod).FirstOrDefault();
        p_validacion = l_clipr is null ? 1 : Cs_b2x_pkg.VeCliente(l_clipr, p_perfil, p_xxx_cod) ? 0 : 2;
    }

    /// <summary>
    /// 0 when the customer or supplier has documents of the kind p_tipo ("OFE", "PED", "ALB", "FAC")
    /// in the group, else 1.
    /// </summary>
    public static void VERIF_CLI_DOCUM(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_lado, int? p_ggclipr_cod, string? p_tipo, out decimal? p_validacion)
        => p_validacion = p_transaccion.DocumentosDeClipr(p_empgrupo_cod, null, p_lado, p_ggclipr_cod, p_tipo ?? string.Empty).Any() ? 0 : 1;

    /// <summary>
    /// 1 when the group has no customer or supplier of the side with the code; 2 when it has no
    /// contact of the type with the name.
    /// </summary>
    public static void VERIF_CONTAC_CLI(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_lado, int? p_ggclipr_cod, string? p_contactip_cod, string? p_nombre,
        out decimal? p_validacion)
        => p_validacion = !p_transaccion.Clipr(p_empgrupo_cod, p_lado, p_ggclipr_cod).Any() ? 1
            : p_transaccion.ContactoDe(p_empgrupo_cod, p_lado, p_ggclipr_cod, p_contactip_cod, p_nombre).Any() ? 0
            : 2;

    /// <summary>
    /// 0 when the business name exists, else 2.
    /// </summary>
    public static decimal? VERIF_RSOCIAL(IDbTransaction p_transaccion, string? p_rsocial_cod)
        => p_transaccion.Tabla("RSOCIAL").Donde("RSOCIAL_COD", p_rsocial_cod ?? string.Empty).Any() ? 0 : 2;
}
