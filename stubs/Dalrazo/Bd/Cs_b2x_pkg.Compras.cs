using System.Data;

namespace Dalrazo.Bd;

/// <summary>
/// Stand-in for CS_B2X_PKG: delivery notes (DOCUM "ALB") and invoices ("FAC") of both sides on the DOC*
/// tables of DocumentosEnMemoria. A header (DOCCAB) keeps FECHA, SU_REF, GGCLIPR_COD, GVAGENTE_COD,
/// USRNOM_COD, GGESTADO_COD, HIST_SN, RSOCIAL_COD, GGMENVIO_COD, PORTPAG, ATTE, COMENTARIO, MONEDAS_COD,
/// PJ_IMPUESTO and, for invoices, S_FACTURA, FPAGO_COD, TEFECT_COD, CONTABILIZADA; an invoice line
/// (DOCLIN) the delivery note it comes from (GGALBTIP_COD, N_ALBARAN); an invoice's due dates (DOCVTO)
/// N_SEC, F_VCTO, I_MONEMP, TEFECT_COD, CFESTADO_COD ("C" collected).
/// </summary>
public static partial class Cs_b2x_pkg
{
    public static IEnumerable<IDAME_LISTA_ALBARAN> DAME_LISTA_ALBARAN(IDbTransaction Transaccion, string p_empgrupo_cod, string p_emp_cod, string p_gentip_cod,
        int? p_ggclipr_cod, int? p_gvagente_cod, string? p_usrnom_cod, string? p_idiom, string? p_opciones)
        => Transaccion.DelUsuario(p_empgrupo_cod, p_emp_cod, p_gentip_cod, "ALB", p_ggclipr_cod, p_gvagente_cod, p_usrnom_cod)
            .Select(c => Transaccion.CabeceraConNombres(c, p_idiom, "GGALBTIP_COD", "N_ALBARAN", "F_ALBARAN", "SU_REF_ALB"))
            .Resultado<IDAME_LISTA_ALBARAN>(p_opciones);

    public static IEnumerable<IDAME_LINEAS_ALB> DAME_LINEAS_ALB(IDbTransaction Transaccion, string p_empgrupo_cod, string p_emp_cod, string p_gentip_cod,
        string p_ggalbtip_cod, int p_n_albaran, string? p_idiom, string? p_opciones)
        => Transaccion.LineasConNombres(p_empgrupo_cod, p_emp_cod, p_gentip_cod, "ALB", p_ggalbtip_cod, p_n_albaran, p_idiom).Resultado<IDAME_LINEAS_ALB>(p_opciones);

    /// <summary>
    /// The invoices the user may see, with the pending amount and the next pending due date and the
    /// invoice address (DOCDIR of TIPO "FAC").
    /// </summary>
    public static IEnumerable<IDAME_LISTA_FACTURA> DAME_LISTA_FACTURA(IDbTransaction Transaccion, string p_empgrupo_cod, string p_emp_cod, string p_gentip_cod,
        int? p_ggclipr_cod, int? p_gvagente_cod, string? p_usrnom_cod, string? p_idiom, string? p_opciones)
        => Transaccion.DelUsuario(p_empgrupo_cod, p_emp_cod, p_gentip_cod, "FAC", p_ggclipr_cod, p_gvagente_cod, p_usrnom_cod)
            .Select(c =>
            {
                var l_fila = Transaccion.CabeceraConNombres(c, p_idiom, "FACTUTIPO_COD", "N_FACTURA", "F_FACTURA");
                var l_pendientes = Transaccion.Tabla("DOCVTO").Where(v => v.EsDe(c) && v.Lee<string>("CFESTADO_COD") != "C")
                    .OrderBy(v => v.Lee<DateTime>("F_VCTO")).ToArray();
                l_fila["IMPORTE_PDTE"] = l_pendientes.Sum(v => v.Lee<decimal?>("I_MONEMP") ?? 0m);
                l_fila["F_PROX_VCTO"] = l_pendientes.FirstOrDefault()?.Valor("F_VCTO");
                l_fila["IMPORTE_PROX_VCTO"] = l_pendientes.FirstOrDefault()?.Valor("I_MONEMP");
                l_fila["FPAGO_DES"] = Transaccion.Maestro("FPAGO", "COD", c.Valor("FPAGO_COD"))?.Descripcion(p_idiom);
                foreach (var l_columna in DAME_LISTA_DIRDOCUM(Transaccion, c.Lee<string>("EMPGRUPO_COD")!, c.Lee<string>("EMP_COD")!, p_gentip_cod, "FAC",
                    c.Lee<string>("DOCTIP")!, c.Lee<int>("NUMERO"), null, p_idiom, "{\"filtro\":{\"TIPO\":\"FAC\"}}").Take(1).SelectMany(ColumnasDeDireccion))
                    l_fila[l_columna.Key] = l_columna.Value;
                return l_fila;
            })
            .Resultado<IDAME_LISTA_FACTURA>(p_opciones);

    public static IEnumerable<IDAME_DETALLE_FACTURA> DAME_DETALLE_FACTURA(IDbTransaction Transaccion, string p_empgrupo_cod, string p_emp_cod, string p_gentip_cod,
        string p_factutipo_cod, int p_n_factura, string? p_idiom, string? p_opciones)
        => Transaccion.LineasConNombres(p_empgrupo_cod, p_emp_cod, p_gentip_cod, "FAC", p_factutipo_cod, p_n_factura, p_idiom).Resultado<IDAME_DETALLE_FACTURA>(p_opciones);

    /// <summary>
    /// The due dates of the invoices the user may see; SITUACION is "COBRADO" when collected, else
    /// "VENCIDO" once the date has passed, else "PENDIENTE".
    /// </summary>
    public static IEnumerable<IDAME_LISTA_VTOS> DAME_LISTA_VTOS(IDbTransaction Transaccion, string p_empgrupo_cod, string p_emp_cod, string p_gentip_cod,
        int? p_ggclipr_cod, int? p_gvagente_cod, string? p_usrnom_cod, string? p_idiom, string? p_opciones)
        => (from l_cabecera in Transaccion.DelUsuario(p_empgrupo_cod, p_emp_cod, p_gentip_cod, "FAC", p_ggclipr_cod, p_gvagente_cod, p_usrnom_cod)
            from l_vencimiento in Transaccion.Tabla("DOCVTO").Where(v => v.EsDe(l_cabecera))
            select new Fila(Transaccion.CabeceraConNombres(l_cabecera, p_idiom, "FACTUTIPO_COD", "N_FACTURA", "F_FACTURA"))
            {
                ["N_SEC"] = l_vencimiento["N_SEC"],
                ["F_VCTO"] = l_vencimiento["F_VCTO"],
                ["I_MONEMP"] = l_vencimiento["I_MONEMP"],
                ["TEFECT_COD"] = l_vencimiento["TEFECT_COD"],
                ["TEFECT_DES"] = Transaccion.Maestro("TEFECT", "COD", l_vencimiento["TEFECT_COD"])?.Descripcion(p_idiom),
                ["CFESTADO_COD"] = l_vencimiento["CFESTADO_COD"],
                ["CFESTADO_DES"] = Transaccion.Maestro("CFESTADOS", "COD", l_vencimiento["CFESTADO_COD"])?.Descripcion(p_idiom),
                ["SITUACION"] = l_vencimiento.Lee<string>("CFESTADO_COD") == "C" ? "COBRADO"
                    : l_vencimiento.Lee<DateTime>("F_VCTO") < DateTime.Today ? "VENCIDO" : "PENDIENTE"
            })
           .Resultado<IDAME_LISTA_VTOS>(p_opciones);

    /// <summary>
    /// The headers of a kind that the request user may see: those of the customer or supplier and of
    /// the agent given, and of a customer's user those not taken by another portal user.
    /// </summary>
    private static IEnumerable<Fila> DelUsuario(this IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string p_lado, string p_docum,
        int? p_ggclipr_cod, int? p_gvagente_cod, string? p_usrnom_cod)
        => p_transaccion.Cabeceras(p_empgrupo_cod, p_emp_cod, p_lado, p_docum, null, null, null)
            .Donde("GGCLIPR_COD", p_ggclipr_cod).Donde("GVAGENTE_COD", p_gvagente_cod)
            .Where(c => p_ggclipr_cod is null || c.Lee<string>("USRNOM_COD") is not string l_usuario || l_usuario == p_usrnom_cod);

    /// <summary>
    /// A header as the lists show it: type, number, date and reference under the kind's names, the names of its
    /// type, customer or supplier, agent, state, shipping mode, business name, means of payment and
    /// currency, and its amounts.
    /// </summary>
    private static Fila CabeceraConNombres(this IDbTransaction p_transaccion, Fila p_cabecera, string? p_idioma, string p_tipo, string p_numero, string p_fecha, string p_su_ref = "SU_REF")
    {
        var l_fila = p_transaccion.ConImportes(p_cabecera);
        var l_clipr = p_transaccion.Tabla("GGCLIPR").Donde("LADO", p_cabecera["LADO"]).Donde("GGCLIPR_COD", p_cabecera.Valor("GGCLIPR_COD") ?? 0m).FirstOrDefault();
        l_fila[p_tipo] = p_cabecera["DOCTIP"];
        l_fila[p_tipo[..^3] + "DES"] = p_transaccion.DescripcionDeDocumento("TIPOSDOC", p_cabecera["LADO"], p_cabecera["DOCUM"], p_cabecera["DOCTIP"], p_idioma);
        l_fila[p_numero] = p_cabecera["NUMERO"];
        l_fila[p_fecha] = p_cabecera.Valor("FECHA");
        l_fila[p_su_ref] = p_cabecera.Valor("SU_REF");
        l_fila["IMPORTE_IMPU"] = l_fila["IMPORTE_IMPUESTO"];
        l_fila["GGCLIPR_NOM"] = l_clipr?.Valor("GGCLIPR_NOM");
        for (var l_i = 1; l_i <= 3; l_i++)
            l_fila["CLASIFCLI" + l_i] = l_clipr?.Valor("CLASIFCLI" + l_i);
        l_fila["GVAGENTE_NOM"] = p_transaccion.Maestro("AGENTES", "GVAGENTE_COD", p_cabecera.Valor("GVAGENTE_COD"))?.Valor("GVAGENTE_NOM");
        l_fila["GGESTADO_DES"] = p_transaccion.DescripcionDeDocumento("ESTADOS", p_cabecera["LADO"], p_cabecera["DOCUM"], p_cabecera.Valor("GGESTADO_COD"), p_idioma);
        l_fila["GGMENVIO_DES"] = p_transaccion.Maestro("GGMENVIO", "COD", p_cabecera.Valor("GGMENVIO_COD"))?.Valor("DESCRIP");
        l_fila["RSOCIAL_NOM"] = p_transaccion.Maestro("RSOCIAL", "RSOCIAL_COD", p_cabecera.Valor("RSOCIAL_COD"))?.Valor("RSOCIAL_NOM");
        l_fila["TEFECT_DES"] = p_transaccion.Maestro("TEFECT", "COD", p_cabecera.Valor("TEFECT_COD"))?.Descripcion(p_idioma);
        return l_fila.ConMoneda(p_transaccion, p_cabecera.Valor("MONEDAS_COD"), p_idioma);
    }

    /// <summary>
    /// The description in the language given of a code of a side and kind of document (document types, states).
    /// </summary>
    internal static object? DescripcionDeDocumento(this IDbTransaction p_transaccion, string p_tabla, object? p_lado, object? p_docum, object? p_cod, string? p_idioma)
        => p_cod is null ? null : p_transaccion.Tabla(p_tabla).Donde("LADO", p_lado).Donde("DOCUM", p_docum).Donde("COD", p_cod)
            .FirstOrDefault()?.Descripcion(p_idioma);

    /// <summary>
    /// The lines of a document with the names of article, unit and warehouse, their amount, the
    /// header's historic flag and currency.
    /// </summary>
    private static IEnumerable<Fila> LineasConNombres(this IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_docum,
        string p_doctip, int p_numero, string? p_idioma)
        => from l_cabecera in p_transaccion.Cabeceras(p_empgrupo_cod, p_emp_cod, p_lado, p_docum, p_doctip, p_numero, null)
           from l_linea in p_transaccion.Tabla("DOCLIN").Where(l => l.EsDe(l_cabecera))
           let l_articulo = p_transaccion.Maestro("GAART", "GAART_COD", l_linea.Valor("GAART_COD"))
           select new Fila(l_linea)
           {
               ["GAART_DES"] = l_articulo?.Valor("GAART_DES"),
               ["GAUNITIP_UNI1"] = l_articulo?.Valor("GAUNITIP_UNI1"),
               ["GAUNITIP_UNI1_DES"] = l_articulo?.Valor("GAUNITIP_UNI1_DES"),
               ["GAALMNOM_DES"] = p_transaccion.Tabla("ALMACENES").Donde("EMPGRUPO_COD", p_empgrupo_cod).Donde("COD", l_linea.Valor("GAALMNOM_COD") ?? "")
                   .FirstOrDefault()?.Descripcion(p_idioma),
               ["IMPORTE"] = DocumentosEnMemoria.ImporteLinea(l_linea),
               ["HIST_SN"] = l_cabecera.Valor("HIST_SN")
           }.ConMoneda(p_transaccion, l_cabecera.Valor("MONEDAS_COD"), p_idioma);

    /// <summary>
    /// The columns of an address row, by the names of its row type.
    /// </summary>
    private static IEnumerable<KeyValuePair<string, object?>> ColumnasDeDireccion(IDAME_LISTA_DIRDOCUM p_direccion)
        => typeof(IDAME_LISTA_DIRDOCUM).GetProperties().Select(p => KeyValuePair.Create(p.Name, p.GetValue(p_direccion)));
}
