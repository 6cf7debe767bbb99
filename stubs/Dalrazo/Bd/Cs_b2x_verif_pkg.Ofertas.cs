using System.Data;
using System.Runtime.InteropServices;

namespace Dalrazo.Bd;

/// <summary>
/// Stand-in for CS_B2X_VERIF_PKG: the document checks that quotes, orders, delivery notes and
/// invoices share, on the DOC* tables of DocumentosEnMemoria (codes: 0 fine, 1 missing, not the
/// user's customer's or another agent's, 2 another user's, 3 no longer open; none without a user name), and the line,
/// date, price, shipping mode, document type and state checks of the sales documents.
/// </summary>
public static partial class Cs_b2x_verif_pkg
{
    public static void VERIF_CAB_DOCUM(IDbTransaction Transaccion, string p_empgrupo_cod, string p_emp_cod, string p_gentip_cod, string p_ggalbtip_cod,
        int p_n_albaran, string p_doctip_cod, int? p_ggclipr_cod, string? p_usrnom_cod, out decimal? p_proceso)
        => p_proceso = Transaccion.Veredicto(Transaccion.Cabeceras(p_empgrupo_cod, p_emp_cod, p_gentip_cod, p_doctip_cod, p_ggalbtip_cod, p_n_albaran, null), p_ggclipr_cod, p_usrnom_cod);

    /// <summary>
    /// A revision that is not the last one of its quote is only for reading (3).
    /// </summary>
    public static void VERIF_REVISION_DOCUM(IDbTransaction Transaccion, string p_empgrupo_cod, string p_emp_cod, string p_gentip_cod, string p_ggofetip_cod,
        int p_n_ofe, int p_n_revision, string p_doctip_cod, int? p_ggclipr_cod, string? p_usrnom_cod, out decimal? p_proceso)
    {
        var l_revisiones = Transaccion.Cabeceras(p_empgrupo_cod, p_emp_cod, p_gentip_cod, p_doctip_cod, p_ggofetip_cod, p_n_ofe, null).ToArray();
        var l_veredicto = Transaccion.Veredicto(l_revisiones.Donde("N_REVISION", p_n_revision), p_ggclipr_cod, p_usrnom_cod);
        p_proceso = l_veredicto == 0m && l_revisiones.Any(r => r.Lee<int>("N_REVISION") > p_n_revision) ? 3m : l_veredicto;
    }

    public static void VERIF_CAPITULO_DOCUM(IDbTransaction Transaccion, string p_empgrupo_cod, string p_emp_cod, string p_gentip_cod, string p_ggofetip_cod,
        int p_n_ofe, int p_n_revision, int p_capitulo, string p_doctip_cod, int? p_ggclipr_cod, string? p_usrnom_cod, out decimal? p_proceso)
    {
        var l_cabeceras = Transaccion.Cabeceras(p_empgrupo_cod, p_emp_cod, p_gentip_cod, p_doctip_cod, p_ggofetip_cod, p_n_ofe, p_n_revision).ToArray();
        p_proceso = Transaccion.DeLasCabeceras("DOCCAP", l_cabeceras).Donde("CAPITULO", p_capitulo).Any() ? Transaccion.Veredicto(l_cabeceras, p_ggclipr_cod, p_usrnom_cod) : 1m;
    }

    /// <summary>
    /// The line must exist (in the revision and chapter when given); then the document's verdict.
    /// </summary>
    public static void VERIF_LINEA_DOCUM(IDbTransaction Transaccion, string p_empgrupo_cod, string p_emp_cod, string p_gentip_cod, string p_ggalbtip_cod,
        int p_n_albaran, [Optional] int? p_n_revision, [Optional] int? p_capitulo, int p_n_lin, string p_doctip_cod, int? p_ggclipr_cod, string? p_usrnom_cod,
        out decimal? p_proceso)
    {
        var l_cabeceras = Transaccion.Cabeceras(p_empgrupo_cod, p_emp_cod, p_gentip_cod, p_doctip_cod, p_ggalbtip_cod, p_n_albaran, p_n_revision).ToArray();
        p_proceso = Transaccion.DeLasCabeceras("DOCLIN", l_cabeceras).Donde("CAPITULO", p_capitulo).Donde("N_LIN", p_n_lin).Any()
            ? Transaccion.Veredicto(l_cabeceras, p_ggclipr_cod, p_usrnom_cod)
            : 1m;
    }

    /// <summary>
    /// A line of the customer's with the article and quantity given: the customer's and the
    /// article's names, the price date, the second quantity (what the article's available quantity
    /// serves now) and whether the line splits for the rest.
    /// </summary>
    public static void VERIF_CAMBIO_LIN(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, int p_ggclipr_cod, DateTime p_fecha,
        string? p_gaart_cod, decimal? p_c_uni1, out string? p_des, out string? p_gaart_descrip, out DateTime? p_fecha_precio, out decimal? p_c_uni2,
        out string? p_split, out string? p_split_descrip, string? p_opciones)
    {
        var l_articulo = p_transaccion.Maestro("GAART", "GAART_COD", p_gaart_cod);
        p_des = p_transaccion.Tabla("GGCLIPR").Donde("LADO", p_lado).Donde("GGCLIPR_COD", p_ggclipr_cod).FirstOrDefault()?.Lee<string>("GGCLIPR_NOM");
        p_gaart_descrip = l_articulo?.Lee<string>("GAART_DES");
        p_fecha_precio = p_fecha;
        (p_c_uni2, p_split, p_split_descrip) = Disponibles(l_articulo, p_c_uni1);
    }

    /// <summary>
    /// A line of an existing document whose date changes: the document's customer and delivery
    /// address, the document it comes from (a quote for an order), the new price date and the
    /// second quantity of the line's quantity (or the one given), as VERIF_CAMBIO_LIN gives it.
    /// </summary>
    public static void VERIF_CAMBIA_FECHA(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggxxxtip_cod, int p_numero,
        int p_n_lin, string p_docum, DateTime p_fecha, string? p_gaart_cod, decimal? p_c_uni1, string p_idioma, out string? p_cli_dir_des,
        out string? p_ofw_gcocab_origen_des, out DateTime? p_fecha_precio, out decimal? p_c_uni2, string? p_opciones)
    {
        var l_cabecera = p_transaccion.Cabeceras(p_empgrupo_cod, p_emp_cod, p_lado, p_docum, p_ggxxxtip_cod, p_numero, null).MaxBy(c => c.Lee<int>("N_REVISION"));
        var l_cliente = p_transaccion.Tabla("GGCLIPR").Donde("LADO", p_lado).Donde("GGCLIPR_COD", l_cabecera?.Valor("GGCLIPR_COD") ?? "").FirstOrDefault();
        var l_direccion = l_cabecera is null ? null : p_transaccion.DeLasCabeceras("DOCDIR", [l_cabecera]).Donde("TIPO", "ENV").FirstOrDefault();
        var l_linea = l_cabecera is null ? null : p_transaccion.DeLasCabeceras("DOCLIN", [l_cabecera]).Donde("N_LIN", p_n_lin).FirstOrDefault();
        p_cli_dir_des = string.Join(" - ", new[] { l_cliente?.Lee<string>("GGCLIPR_NOM"), l_direccion?.Lee<string>("DIR") }.OfType<string>());
        p_ofw_gcocab_origen_des = l_cabecera?.Valor("N_OFE") is null ? null : $"{l_cabecera.Valor("GGOFETIP_COD")}/{l_cabecera.Valor("N_OFE")}";
        p_fecha_precio = p_fecha;
        p_c_uni2 = Disponibles(p_transaccion.Maestro("GAART", "GAART_COD", p_gaart_cod ?? l_linea?.Lee<string>("GAART_COD")), p_c_uni1 ?? l_linea?.Lee<decimal?>("C_UNI1")).Item1;
    }

    /// <summary>
    /// The article's price for the quantity given; none for an unknown article.
    /// </summary>
    public static decimal? VERIF_CANT_CLI_ART(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, int p_ggclipr_cod, DateTime p_fecha,
        string p_gaart_cod, decimal p_c_uni1, string? p_opciones)
        => Cs_b2x_pkg.Precio(p_transaccion, p_gaart_cod);

    public static void VERIF_MENVIO(IDbTransaction p_transaccion, string p_ggmenvio_cod, string p_idioma, out string? p_descrip, out string? p_descrip_ok,
        out string? p_descrip_error, string? p_opciones)
        => Descripcion(p_transaccion.Maestro("GGMENVIO", "COD", p_ggmenvio_cod), p_idioma, $"El modo de envío {p_ggmenvio_cod} no existe", out p_descrip, out p_descrip_ok, out p_descrip_error);

    public static void VERIF_TIPO_DOCUM(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggxxxtip_cod, string p_documento,
        string p_idioma, out string? p_tipo_docum, out string? p_tipo_docum_ok, out string? p_tipo_docum_error, string? p_opciones)
        => Descripcion(p_transaccion.Tabla("TIPOSDOC").Donde("EMPGRUPO_COD", p_empgrupo_cod).Donde("LADO", p_lado).Donde("DOCUM", p_documento).Donde("COD", p_ggxxxtip_cod).FirstOrDefault(), p_idioma,
            $"El tipo de documento {p_ggxxxtip_cod} no existe", out p_tipo_docum, out p_tipo_docum_ok, out p_tipo_docum_error);

    public static void VERIF_ESTADO_DOCUM(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggestado_cod, string p_idioma,
        out string? p_estado_docum, out string? p_estado_docum_ok, out string? p_estado_docum_error, string? p_opciones)
        => Descripcion(p_transaccion.Tabla("ESTADOS").Donde("LADO", p_lado).Donde("COD", p_ggestado_cod).FirstOrDefault(), p_idioma,
            $"El estado {p_ggestado_cod} no existe", out p_estado_docum, out p_estado_docum_ok, out p_estado_docum_error);

    /// <summary>
    /// A master row's description in the language given with "S", or the error text with "N" when there is no row.
    /// </summary>
    private static void Descripcion(Fila? p_fila, string? p_idioma, string p_error, out string? p_descrip, out string? p_ok, out string? p_descrip_error)
        => (p_descrip, p_ok, p_descrip_error) = p_fila is null ? ((string?)null, "N", p_error) : ((string?)p_fila.Descripcion(p_idioma), "S", (string?)null);

    /// <summary>
    /// Of a first quantity of the article: the part its available quantity serves now, and whether
    /// the line splits ("S", with the rest and the date it is available) or not ("N").
    /// </summary>
    private static (decimal?, string?, string?) Disponibles(Fila? p_articulo, decimal? p_c_uni1)
    {
        var l_disponible = p_articulo?.Lee<decimal?>("CANTIDADDISPONIBLE");
        if (l_disponible is null || p_c_uni1 is null || p_c_uni1 <= l_disponible)
            return (p_c_uni1, "N", null);
        return (l_disponible, "S", FormattableString.Invariant($"{p_c_uni1 - l_disponible} a partir del {p_articulo!.Lee<DateTime?>("F_DISPONIBLE"):dd/MM/yyyy}"));
    }

    /// <summary>
    /// The verdict on a document from its header (the last revision for quotes); none for a user
    /// without a portal user name; an agent's user (profile "S") is not authorised on another agent's document.
    /// </summary>
    private static decimal? Veredicto(this IDbTransaction p_transaccion, IEnumerable<Fila> p_cabeceras, int? p_ggclipr_cod, string? p_usrnom_cod)
    {
        var l_cabecera = p_cabeceras.OrderBy(c => c.Lee<int>("N_REVISION")).LastOrDefault();
        if (p_usrnom_cod is null)
            return null;
        var l_agente = p_transaccion.Tabla("USUARIOS").Donde("USRNOM_COD", p_usrnom_cod).Donde("TIP_USER", "S").FirstOrDefault()?.Valor("XXX_COD");
        if (l_cabecera is null || p_ggclipr_cod is not null && l_cabecera.Lee<int?>("GGCLIPR_COD") != p_ggclipr_cod
            || l_agente is not null && !TablasEnMemoria.Igual(l_cabecera.Valor("GVAGENTE_COD"), l_agente))
            return 1m;
        if (p_ggclipr_cod is not null && l_cabecera.Lee<string>("USRNOM_COD") is string l_usuario && l_usuario != p_usrnom_cod)
            return 2m;
        return l_cabecera.Lee<string>("GGESTADO_COD") is null or "P" ? 0m : 3m;
    }
}
