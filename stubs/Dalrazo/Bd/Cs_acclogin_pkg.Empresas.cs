using System.Data;
using System.Globalization;

namespace Dalrazo.Bd;

/// <summary>
/// Stand-in for CS_ACCLOGIN_PKG: the portal's users of each module (USUARIOS), with the names of their
/// company (EMPRESAS), language (IDIOMAS) and person: the customer or supplier of their side and code
/// (GGCLIPR), else their internal user (USRNOM). An administrator (profile "A") may change every field
/// of a user; any other profile only the company.
/// </summary>
public static partial class Cs_acclogin_pkg
{
    public static IEnumerable<IDAME_LISTA_USUARIOS> DAME_LISTA_USUARIOS(IDbTransaction p_transaccion, string? p_modulo, string? p_opciones)
        => p_transaccion.Tabla("USUARIOS").Donde("MODULO", p_modulo)
            .Select(u => new Fila(u)
            {
                ["NOMBRE"] = p_transaccion.Tabla("GGCLIPR").BuscaValor("GGCLIPR_NOM", ("LADO", u.Valor("LADO")), ("GGCLIPR_COD", u.Valor("XXX_COD")))
                    ?? p_transaccion.Tabla("USRNOM").BuscaValor("NOMBRE", ("COD", u.Valor("USRNOM_COD"))),
                ["EMPGRUPO_NOM"] = p_transaccion.Tabla("EMPRESAS").BuscaValor("EMPGRUPO_NOMBRE", ("EMPGRUPO_COD", u.Valor("EMPGRUPO_COD"))),
                ["EMP_NOM"] = p_transaccion.Tabla("EMPRESAS").BuscaValor("EMP_NOMBRE", ("EMPGRUPO_COD", u.Valor("EMPGRUPO_COD")), ("EMP_COD", u.Valor("EMP_COD"))),
                ["IDIOMAS_DES"] = p_transaccion.Tabla("IDIOMAS").BuscaValor("DESCRIP", ("COD", u.Valor("IDIOMAS_COD")))
            })
            .Resultado<IDAME_LISTA_USUARIOS>(p_opciones);

    /// <summary>
    /// Adds the user; p_lado is the side ("V" customers, "C" suppliers) whose GGCLIPR code p_xxx_cod is.
    /// </summary>
    public static void CREARUSUARIO(IDbTransaction p_transaccion, string? p_email, string? p_modulo, string? p_tip_user, string? p_empgrupo_cod, string? p_emp_cod, int? p_xxx_cod, string? p_usrnom_cod, string? p_lado)
        => p_transaccion.Tabla("USUARIOS").Add(new Fila
        {
            ["EMAIL"] = p_email,
            ["MODULO"] = p_modulo,
            ["TIP_USER"] = p_tip_user,
            ["EMPGRUPO_COD"] = p_empgrupo_cod,
            ["EMP_COD"] = p_emp_cod,
            ["XXX_COD"] = (decimal?)p_xxx_cod,
            ["USRNOM_COD"] = p_usrnom_cod,
            ["LADO"] = p_lado
        });

    public static void BORRAUSUARIO(IDbTransaction p_transaccion, string? p_email, string? p_modulo)
    {
        var l_usuarios = Usuarios(p_transaccion, p_email, p_modulo);
        p_transaccion.Tabla("USUARIOS").RemoveAll(l_usuarios.Contains);
    }

    /// <summary>
    /// Changes the fields flagged "S" to their new value, as far as the requester's profile allows; a new
    /// user type sets the side of its code as CreaUsuario does ("C" customers "V", "S" and "P" "C").
    /// </summary>
    public static void MODIFICAUSUARIO(IDbTransaction p_transaccion, string? p_email, string? p_modulo, string? p_perfil,
        string? p_tip_user, string? p_tip_user_ant, string? p_tip_user_sn,
        string? p_empgrupo_cod, string? p_empgrupo_cod_ant, string? p_empgrupo_cod_sn,
        string? p_emp_cod, string? p_emp_cod_ant, string? p_emp_cod_sn,
        string? p_xxx_cod, string? p_xxx_cod_ant, string? p_xxx_cod_sn)
    {
        foreach (var l_usuario in Usuarios(p_transaccion, p_email, p_modulo))
        {
            Cambia(l_usuario, p_perfil, "TIP_USER", p_tip_user, p_tip_user_sn);
            Cambia(l_usuario, p_perfil, "LADO", p_tip_user switch { "C" => "V", "S" or "P" => "C", _ => null }, p_tip_user_sn);
            Cambia(l_usuario, p_perfil, "EMPGRUPO_COD", p_empgrupo_cod, p_empgrupo_cod_sn);
            Cambia(l_usuario, p_perfil, "EMP_COD", p_emp_cod, p_emp_cod_sn);
            Cambia(l_usuario, p_perfil, "XXX_COD", decimal.TryParse(p_xxx_cod, NumberStyles.Number, CultureInfo.InvariantCulture, out var l_xxx_cod) ? l_xxx_cod : null, p_xxx_cod_sn);
        }
    }

    /// <summary>
    /// The user's own change of company group and company, as far as the profile allows.
    /// </summary>
    public static void MODIFICAYO(IDbTransaction p_transaccion, string? p_email, string? p_modulo, string? p_perfil,
        string? p_empgrupo_cod, string? p_empgrupo_cod_ant, string? p_empgrupo_cod_sn,
        string? p_emp_cod, string? p_emp_cod_ant, string? p_emp_cod_sn)
    {
        foreach (var l_usuario in Usuarios(p_transaccion, p_email, p_modulo))
        {
            Cambia(l_usuario, p_perfil, "EMPGRUPO_COD", p_empgrupo_cod, p_empgrupo_cod_sn);
            Cambia(l_usuario, p_perfil, "EMP_COD", p_emp_cod, p_emp_cod_sn);
        }
    }

    private static Fila[] Usuarios(IDbTransaction p_transaccion, string? p_email, string? p_modulo)
        => p_transaccion.Tabla("USUARIOS").Donde("EMAIL", p_email ?? string.Empty).Donde("MODULO", p_modulo ?? string.Empty).ToArray();

    private static void Cambia(Fila p_usuario, string? p_perfil, string p_columna, object? p_valor, string? p_sn)
    {
        if (p_perfil == "A" || p_columna == "EMP_COD")
            p_usuario.Cambia(p_columna, p_valor, p_sn);
    }
}
