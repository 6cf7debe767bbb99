using System.Data;

namespace Dalrazo.Bd;

/// <summary>
/// Stand-in for CS_B2X_VERIF_PKG: checks of a company group or company (EMPRESAS). Codes: 0 correct,
/// 1 no such group/company (for the internal user, when one is given), 2 its synchronisation is not
/// active yet (SYNC_ACTIVA "N").
/// </summary>
public static partial class Cs_b2x_verif_pkg
{
    public static int VERIF_GRUPO(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_usrnom_cod)
        => Verificacion(p_transaccion.EmpresasDe(p_usrnom_cod).Donde("EMPGRUPO_COD", p_empgrupo_cod ?? string.Empty).ToArray());

    public static int VERIF_EMPRESA(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string? p_usrnom_cod)
        => Verificacion(p_transaccion.EmpresasDe(p_usrnom_cod).Donde("EMPGRUPO_COD", p_empgrupo_cod ?? string.Empty).Donde("EMP_COD", p_emp_cod ?? string.Empty).ToArray());

    private static int Verificacion(Fila[] p_empresas)
        => p_empresas.Length == 0 ? 1 : p_empresas.Any(e => e.Lee<string>("SYNC_ACTIVA") == "N") ? 2 : 0;
}
