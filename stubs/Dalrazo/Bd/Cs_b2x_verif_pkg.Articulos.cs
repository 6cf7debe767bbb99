using System.Data;

namespace Dalrazo.Bd;

/// <summary>
/// Stand-in for CS_B2X_VERIF_PKG: the checks of an article (GAART) on a date. Codes: 0 blocked
/// (BLOQUEADO "S"), 1 no such article in the company, 2 purchase only (VENTA "N"), 3 for sale,
/// 4 in promotion on the date (F_PROMO_INI..F_PROMO_FIN), which VERIF_ARTICULO answers as for sale.
/// </summary>
public static partial class Cs_b2x_verif_pkg
{
    public static void VERIF_ARTICULO(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_gaart_cod, out int? p_resultado)
        => p_resultado = EstadoArticulo(p_transaccion, p_empgrupo_cod, p_emp_cod, p_gaart_cod, DateTime.Today) switch { 4 => 3, var l_estado => l_estado };

    public static void VERIF_ARTICULO_DOCUM(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_gaart_cod, DateTime p_f_docum, out int? p_resultado)
        => p_resultado = EstadoArticulo(p_transaccion, p_empgrupo_cod, p_emp_cod, p_gaart_cod, p_f_docum);

    private static int EstadoArticulo(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_gaart_cod, DateTime p_fecha)
    {
        var l_articulo = p_transaccion.Tabla("GAART").Donde("EMPGRUPO_COD", p_empgrupo_cod).Donde("EMP_COD", p_emp_cod).Donde("GAART_COD", p_gaart_cod).FirstOrDefault();
        if (l_articulo is null)
            return 1;
        if (l_articulo.Lee<string>("BLOQUEADO") == "S")
            return 0;
        if (l_articulo.Lee<DateTime?>("F_PROMO_INI") <= p_fecha && p_fecha <= l_articulo.Lee<DateTime?>("F_PROMO_FIN"))
            return 4;
        return l_articulo.Lee<string>("VENTA") == "N" ? 2 : 3;
    }
}
