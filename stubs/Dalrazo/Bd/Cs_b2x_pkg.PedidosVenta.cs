/*
 * Keeps sales and purchase orders in the transaction's in-memory DOCCAB, DOCLIN and DOCDIR tables
 * and answers the order procedures from those rows. An order is built in steps. CREA_PEDCAB adds a
 * header with FINALIZADO "N" and copies of the chosen customer addresses. CREA_PEDLIN or
 * CREA_GGPEDLIN then add lines with the next N_LIN. FINALIZA_PEDIDO sets FINALIZADO to "S", and
 * only then does DAME_LISTA_PEDIDO list the order, since it skips headers still at "N". The
 * procedures that add lines to, check, change, copy or delete an existing order find its header
 * through CabeceraDePedido, which throws KeyNotFoundException when none matches.
 */
using System.Data;

namespace Dalrazo.Bd;

/// <summary>
/// Stand-in for CS_B2X_PKG: orders (DOCUM "PED", sales "V" and purchases "C") on the DOC* tables of
/// DocumentosEnMemoria. A header (DOCCAB) keeps FECHA, SU_REF, GGCLIPR_COD, GVAGENTE_COD, USRNOM_COD,
/// GGESTADO_COD, GGMENVIO_COD, PORTPAG, ATTE, COMENTARIO, MONEDAS_COD, RSOCIAL_COD, PJ_IMPUESTO, HIST_SN
/// and FINALIZADO ("N" while being created); its lines (DOCLIN) N_LIN, GAART_COD, DESCRIP, GAALMNOM_COD,
/// C_UNI1, C_SERV1, PR_PRECIO, PJ_DTOMED, F_ENTRPREV, MOTIVO, OBSER, HIST_SN; its addresses (DOCDIR) TIPO.
/// </summary>
public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// The finished orders of the side that the user may see (see DelUsuario), with names and amounts.
    /// </summary>
    public static IEnumerable<IDAME_LISTA_PEDIDO> DAME_LISTA_PEDIDO(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string p_lado,
        int? p_ggclipr_cod, int? p_gvagente_cod, string? p_usrnom_cod, string? p_idioma, string? p_opciones)
        => p_transaccion.DelUsuario(p_empgrupo_cod, p_emp_cod, p_lado, "PED", p_ggclipr_cod, p_gvagente_cod, p_usrnom_cod)
            .Where(c => c.Lee<string>("FINALIZADO") != "N")
            .Select(c => p_transaccion.PedidoConNombres(c, p_idioma))
            .Resultado<IDAME_LISTA_PEDIDO>(p_opciones);

    public static IEnumerable<IDAME_LINEAS_PED> DAME_LINEAS_PED(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string p_lado,
        string p_ggpedtip_cod, int p_n_pedido, string? p_idioma, string? p_opciones)
        => (from l_cabecera in p_transaccion.Cabeceras(p_empgrupo_cod, p_emp_cod, p_lado, "PED", p_ggpedtip_cod, p_n_pedido, null)
            from l_linea in p_transaccion.Tabla("DOCLIN").Where(l => l.EsDe(l_cabecera))
            let l_articulo = p_transaccion.Maestro("GAART", "GAART_COD", l_linea.Valor("GAART_COD"))
            let l_pendiente = (l_linea.Lee<decimal?>("C_UNI1") ?? 0m) - (l_linea.Lee<decimal?>("C_SERV1") ?? 0m)
            select new Fila(l_linea)
            {
                ["GAART_DES"] = l_articulo?.Valor("GAART_DES"),
                ["GAUNITIP_UNI1"] = l_articulo?.Valor("GAUNITIP_UNI1"),
                ["GAUNITIP_UNI1_DES"] = l_articulo?.Valor("GAUNITIP_UNI1_DES"),
                ["GAALMNOM_DES"] = p_transaccion.Tabla("ALMACENES").Donde("EMPGRUPO_COD", l_cabecera.Valor("EMPGRUPO_COD")).Donde("COD", l_linea.Valor("GAALMNOM_COD") ?? "").FirstOrDefault()?.Descripcion(p_idioma),
                ["C_SERV1"] = l_linea.Valor("C_SERV1") ?? 0m,
                ["PJ_DTOMED"] = l_linea.Valor("PJ_DTOMED") ?? 0m,
                ["F_ENTRPREV"] = l_linea.Valor("F_ENTRPREV") ?? l_cabecera.FechaDePedido(),
                ["IMPORTE"] = DocumentosEnMemoria.ImporteLinea(l_linea),
                ["DISPONIBILIDAD"] = l_articulo?.Lee<decimal?>("CANTIDADDISPONIBLE") is decimal l_disponible ? (l_disponible >= l_pendiente ? "S" : "N") : null,
                ["F_DISPONIBLE"] = l_articulo?.Valor("F_DISPONIBLE"),
                ["HIST_SN"] = l_cabecera.Valor("HIST_SN")
            }.ConMoneda(p_transaccion, l_cabecera.Valor("MONEDAS_COD"), p_idioma))
           .Resultado<IDAME_LINEAS_PED>(p_opciones);

    /// <summary>
    /// The defaults of a new order for the customer: the group's first order type and its initial
    /// state, today, the customer's first delivery and invoice addresses and currency.
    /// </summary>
    public static IEnumerable<IDAME_PEDCAB_DATOS_DEF> DAME_PEDCAB_DATOS_DEF(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string p_lado, int p_ggclipr_cod)
        => (from l_cliente in p_transaccion.Tabla("GGCLIPR").Donde("LADO", p_lado).Donde("GGCLIPR_COD", p_ggclipr_cod).Donde("EMPGRUPO_COD", p_empgrupo_cod)
            let l_tipo = p_transaccion.Tabla("TIPOSDOC").Donde("EMPGRUPO_COD", p_empgrupo_cod).Donde("LADO", p_lado).Donde("DOCUM", "PED").FirstOrDefault()
            select new Fila
            {
                ["GGPEDTIP_COD"] = l_tipo?.Valor("COD"),
                ["GGPEDTIP_DES"] = l_tipo?.Valor("DESCRIP"),
                ["GGCLIPR_NOM"] = l_cliente.Valor("GGCLIPR_NOM"),
                ["F_PED"] = DateTime.Today,
                ["RSOCDIR_ENV"] = p_transaccion.DireccionesDeCliente(p_lado, p_ggclipr_cod).Donde("TIPO", "ENV").FirstOrDefault()?.Valor("RSOCDIR_COD"),
                ["RSOCDIR_FAC"] = p_transaccion.DireccionesDeCliente(p_lado, p_ggclipr_cod).Donde("TIPO", "FAC").FirstOrDefault()?.Valor("RSOCDIR_COD"),
                ["GGESTADO_COD"] = l_tipo?.Valor("GGESTADO_COD"),
                ["GGESTADO_DES"] = p_transaccion.DescripcionDeDocumento("ESTADOS", p_lado, "PED", l_tipo?.Valor("GGESTADO_COD"), null)
            }.ConMoneda(p_transaccion, l_cliente.Valor("MONEDAS_COD"), null))
           .Resultado<IDAME_PEDCAB_DATOS_DEF>(null);

    /// <summary>
    /// Adds an address of the type given to the customer's addresses (as CREA_DIRCLI does) and returns its new code.
    /// </summary>
    public static void CREA_DIRDOC(IDbTransaction p_transaccion, string? p_empgrupo_cod, string p_lado, int p_ggclipr_cod, string p_tipo, string? p_rsocdir_nom,
        string? p_dir, string? p_poblac_cod, string? p_poblac_nom, string? p_cod_postal, string? p_provi_cod, string? p_paises_cod, string? p_telefono,
        string? p_email, string? p_telefax, string? p_idioma, ref string? p_rsocdir_cod)
    {
        CREA_DIRCLI(p_transaccion, p_empgrupo_cod, p_idioma, p_lado, p_ggclipr_cod, p_tipo, p_rsocdir_nom, p_dir, p_poblac_cod, p_poblac_nom, p_cod_postal,
            p_provi_cod, p_paises_cod, p_telefono, p_email, p_telefax);
        p_rsocdir_cod = p_transaccion.Tabla("DIRECCIONES")[^1].Lee<string>("RSOCDIR_COD");
    }

    /// <summary>
    /// Adds an order header, not finished yet, with the next number of its type, the customer's
    /// agent, currency and tax, and copies of the customer's addresses given; returns its number.
    /// </summary>
    public static void CREA_PEDCAB(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggpedtip_cod, DateTime? p_f_pedido,
        int p_ggclipr_cod, string? p_ggestado_cod, string? p_ggmenvio_cod, string? p_portpag, string? p_atte, string? p_su_ref_ped, string? p_comentario,
        string? p_idioma, string? p_usrnom_cod, string? p_rsocdir_cod_env, string? p_rsocdir_cod_fac, out int? p_n_pedido)
    {
        var l_cliente = p_transaccion.Tabla("GGCLIPR").Donde("LADO", p_lado).Donde("GGCLIPR_COD", p_ggclipr_cod).FirstOrDefault()
            ?? throw new KeyNotFoundException($"GGCLIPR {p_lado}/{p_ggclipr_cod}");
        p_n_pedido = p_transaccion.NuevoNumero(p_lado, "PED", p_ggpedtip_cod);
        var l_cabecera = new Fila
        {
            ["LADO"] = p_lado, ["DOCUM"] = "PED", ["DOCTIP"] = p_ggpedtip_cod, ["NUMERO"] = (decimal)p_n_pedido, ["N_REVISION"] = 0m,
            ["EMPGRUPO_COD"] = p_empgrupo_cod, ["EMP_COD"] = p_emp_cod, ["GGCLIPR_COD"] = (decimal)p_ggclipr_cod, ["USRNOM_COD"] = p_usrnom_cod,
            ["FECHA"] = p_f_pedido ?? DateTime.Today, ["SU_REF"] = p_su_ref_ped, ["GGMENVIO_COD"] = p_ggmenvio_cod, ["PORTPAG"] = p_portpag,
            ["ATTE"] = p_atte, ["COMENTARIO"] = p_comentario, ["HIST_SN"] = "N", ["FINALIZADO"] = "N",
            ["GGESTADO_COD"] = p_ggestado_cod ?? p_transaccion.TipoDePedido(p_lado, p_ggpedtip_cod)?.Valor("GGESTADO_COD")
        };
        foreach (var l_columna in new[] { "GVAGENTE_COD", "MONEDAS_COD", "RSOCIAL_COD", "PJ_IMPUESTO" })
            l_cabecera[l_columna] = l_cliente.Valor(l_columna);
        p_transaccion.Tabla("DOCCAB").Add(l_cabecera);
        foreach (var (l_tipo, l_codigo) in new[] { ("ENV", p_rsocdir_cod_env), ("FAC", p_rsocdir_cod_fac) })
            p_transaccion.DireccionDeCliente(l_cabecera, l_tipo, l_codigo);
    }

    public static void CREA_PEDLIN(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggpedtip_cod, int p_n_pedido,
        string? p_gaart_cod, string? p_descrip, string? p_gaalmnom_cod, decimal p_c_uni1, decimal? p_pr_precio, decimal? p_pj_dtomed, DateTime? p_f_entrprev,
        string? p_idioma, string? p_motivo, out int? p_n_lin)
        => p_n_lin = p_transaccion.NuevaLineaDePedido(p_empgrupo_cod, p_emp_cod, p_lado, p_ggpedtip_cod, p_n_pedido, p_gaart_cod, p_descrip, p_gaalmnom_cod,
            p_c_uni1, p_pr_precio, p_pj_dtomed, p_f_entrprev, p_motivo);

    public static void CREA_GGPEDLIN(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggpedtip_cod, int p_n_pedido,
        string? p_idioma, string? p_gaart_cod, string? p_descrip, string? p_gaalmnom_cod, decimal p_c_uni1, decimal? p_pr_precio, decimal? p_pj_dtomed,
        DateTime? p_f_entrprev, string? p_motivo, out int? p_n_lin)
        => p_n_lin = p_transaccion.NuevaLineaDePedido(p_empgrupo_cod, p_emp_cod, p_lado, p_ggpedtip_cod, p_n_pedido, p_gaart_cod, p_descrip, p_gaalmnom_cod,
            p_c_uni1, p_pr_precio, p_pj_dtomed, p_f_entrprev, p_motivo);

    /// <summary>
    /// Marks the order as finished, so the lists show it.
    /// </summary>
    public static void FINALIZA_PEDIDO(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggpedtip_cod, int p_n_pedido, string? p_idioma)
        => p_transaccion.CabeceraDePedido(p_empgrupo_cod, p_emp_cod, p_lado, p_ggpedtip_cod, p_n_pedido)["FINALIZADO"] = "S";

    /// <summary>
    /// Changes the header fields whose flag is "S" to their new value.
    /// </summary>
    public static void MODIFICA_PEDCAB(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggpedtip_cod, int p_n_pedido,
        string? p_idioma,
        string? p_ggestado_cod, string? p_ggestado_cod_ori, string p_ggestado_cod_sn,
        string? p_ggmenvio_cod, string? p_ggmenvio_cod_ori, string p_ggmenvio_cod_sn,
        string? p_portpag, string? p_portpag_ori, string p_portpag_sn,
        string? p_atte, string? p_atte_ori, string p_atte_sn,
        string? p_su_ref_ped, string? p_su_ref_ped_ori, string p_su_ref_ped_sn,
        string? p_comentario, string? p_comentario_ori, string p_comentario_sn)
        => p_transaccion.CabeceraDePedido(p_empgrupo_cod, p_emp_cod, p_lado, p_ggpedtip_cod, p_n_pedido)
            .Cambia("GGESTADO_COD", p_ggestado_cod, p_ggestado_cod_sn).Cambia("GGMENVIO_COD", p_ggmenvio_cod, p_ggmenvio_cod_sn)
            .Cambia("PORTPAG", p_portpag, p_portpag_sn).Cambia("ATTE", p_atte, p_atte_sn)
            .Cambia("SU_REF", p_su_ref_ped, p_su_ref_ped_sn).Cambia("COMENTARIO", p_comentario, p_comentario_sn);

    /// <summary>
    /// Removes the order with its lines, addresses, footer and due dates.
    /// </summary>
    public static void BORRA_PEDIDO(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggpedtip_cod, int p_n_pedido, string? p_idioma)
    {
        var l_cabecera = p_transaccion.CabeceraDePedido(p_empgrupo_cod, p_emp_cod, p_lado, p_ggpedtip_cod, p_n_pedido);
        foreach (var l_tabla in new[] { "DOCLIN", "DOCDIR", "DOCDTO", "DOCREC", "DOCCAP", "DOCVTO", "DOCCAB" })
            p_transaccion.Tabla(l_tabla).RemoveAll(f => f.EsDe(l_cabecera));
    }

    /// <summary>
    /// Copies the order as a new one of the same type for the customer and date given, nothing served
    /// yet; "RECALCULA" takes the articles' current prices and discounts, "FIJA" keeps the source's.
    /// </summary>
    public static void COPIA_PEDIDO(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggpedtip_cod, int p_n_pedido,
        int p_ggclipr_cod, DateTime p_f_ped, string p_recalcula, string? p_idioma, out string p_ggpedtip_cod_nuevo, out int? p_n_pedido_nuevo)
    {
        var l_cliente = p_transaccion.Tabla("GGCLIPR").Donde("LADO", p_lado).Donde("GGCLIPR_COD", p_ggclipr_cod).FirstOrDefault()
            ?? throw new KeyNotFoundException($"GGCLIPR {p_lado}/{p_ggclipr_cod}");
        var l_copia = p_transaccion.CopiaDocumento(p_transaccion.CabeceraDePedido(p_empgrupo_cod, p_emp_cod, p_lado, p_ggpedtip_cod, p_n_pedido), "PED", p_ggpedtip_cod);
        l_copia["GGCLIPR_COD"] = (decimal)p_ggclipr_cod;
        l_copia["FECHA"] = p_f_ped;
        l_copia.Remove("F_PED");
        l_copia["HIST_SN"] = "N";
        l_copia["GGESTADO_COD"] = p_transaccion.TipoDePedido(p_lado, p_ggpedtip_cod)?.Valor("GGESTADO_COD") ?? l_copia.Valor("GGESTADO_COD");
        foreach (var l_columna in new[] { "GVAGENTE_COD", "MONEDAS_COD", "RSOCIAL_COD", "PJ_IMPUESTO" })
            l_copia[l_columna] = l_cliente.Valor(l_columna);
        foreach (var l_linea in p_transaccion.Tabla("DOCLIN").Where(l => l.EsDe(l_copia)))
        {
            l_linea["C_SERV1"] = 0m;
            l_linea["F_ENTRPREV"] = p_f_ped;
            l_linea["HIST_SN"] = "N";
            if (p_recalcula == "RECALCULA" && p_transaccion.Maestro("GAART", "GAART_COD", l_linea.Valor("GAART_COD")) is Fila l_articulo)
            {
                l_linea["PR_PRECIO"] = l_articulo.Valor("PR_PRECIO");
                l_linea["PJ_DTOMED"] = l_articulo.Valor("DESCUENTO") ?? 0m;
            }
        }
        p_ggpedtip_cod_nuevo = l_copia.Lee<string>("DOCTIP")!;
        p_n_pedido_nuevo = l_copia.Lee<int>("NUMERO");
    }

    /// <summary>
    /// Checks a line's value without saving it: the article must exist (its tariff price and name
    /// come back), the quantity be positive, a price under the tariff warns, and the delivery date
    /// may not come before the order's. Missing inputs are taken from the line when it exists.
    /// </summary>
    public static void CREMOD_GGPEDLIN(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggpedtip_cod, int p_n_pedido,
        int? p_n_lin, string? p_idioma, string? p_gaart_cod, DateTime? p_f_entrprev, decimal? p_c_uni1, decimal? p_pr_precio, string p_campo,
        out string? p_msg_warning, out string? p_msg_error, out DateTime? p_f_entrprev_out, out decimal? p_c_uni1_out, out decimal? p_pr_precio_out,
        out string? p_motivo, out string? p_descrip)
    {
        var l_cabecera = p_transaccion.CabeceraDePedido(p_empgrupo_cod, p_emp_cod, p_lado, p_ggpedtip_cod, p_n_pedido);
        var l_linea = p_n_lin is null ? null : p_transaccion.Tabla("DOCLIN").Where(l => l.EsDe(l_cabecera)).Donde("N_LIN", p_n_lin).FirstOrDefault();
        var l_gaart_cod = p_gaart_cod ?? l_linea?.Lee<string>("GAART_COD");
        var l_articulo = p_transaccion.Maestro("GAART", "GAART_COD", l_gaart_cod);
        var l_tarifa = l_articulo?.Lee<decimal?>("PR_PRECIO");
        p_msg_warning = p_msg_error = null;
        p_motivo = l_linea?.Lee<string>("MOTIVO");
        p_descrip = l_articulo?.Lee<string>("GAART_DES") ?? l_linea?.Lee<string>("DESCRIP");
        p_f_entrprev_out = p_f_entrprev ?? l_linea?.Lee<DateTime?>("F_ENTRPREV") ?? l_cabecera.FechaDePedido();
        p_c_uni1_out = p_c_uni1 ?? l_linea?.Lee<decimal?>("C_UNI1");
        p_pr_precio_out = p_pr_precio ?? l_linea?.Lee<decimal?>("PR_PRECIO") ?? l_tarifa;
        switch (p_campo)
        {
            case "GAART_COD" when l_articulo is null:
                p_msg_error = $"El artículo {l_gaart_cod} no existe";
                break;
            case "GAART_COD":
                p_pr_precio_out = l_tarifa;
                break;
            case "C_UNI1" when p_c_uni1_out is not > 0m:
                p_msg_error = "La cantidad debe ser mayor que cero";
                break;
            case "PR_PRECIO" when p_pr_precio_out < l_tarifa:
                p_msg_warning = $"El precio es inferior a la tarifa ({l_tarifa})";
                break;
            case "F_ENTRPREV" when p_f_entrprev_out < l_cabecera.FechaDePedido():
                p_msg_error = "La fecha de entrega es anterior a la del pedido";
                break;
        }
    }

    /// <summary>
    /// Changes the line fields whose flag is "S" to their new value.
    /// </summary>
    public static void MODIFICA_GGPEDLIN(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggpedtip_cod, int p_n_pedido,
        int p_n_lin, string? p_idioma,
        string? p_motivo, string? p_motivo_ori, string p_motivo_sn,
        string? p_gaart_cod, string? p_gaart_cod_ori, string p_gaart_cod_sn,
        string? p_descrip, string? p_descrip_ori, string p_descrip_sn,
        DateTime? p_f_entrprev, DateTime? p_f_entrprev_ori, string p_f_entrprev_sn,
        decimal? p_c_uni1, decimal? p_c_uni1_ori, string p_c_uni1_sn,
        decimal? p_pr_precio, decimal? p_pr_precio_ori, string p_pr_precio_sn,
        string? p_gaalmnom_cod, string? p_gaalmnom_cod_ori, string p_gaalmnom_cod_sn,
        decimal? p_pj_dtomed, decimal? p_pj_dtomed_ori, string p_pj_dtomed_sn)
        => p_transaccion.LineaDePedido(p_empgrupo_cod, p_emp_cod, p_lado, p_ggpedtip_cod, p_n_pedido, p_n_lin)
            .Cambia("MOTIVO", p_motivo, p_motivo_sn).Cambia("GAART_COD", p_gaart_cod, p_gaart_cod_sn)
            .Cambia("DESCRIP", p_descrip, p_descrip_sn).Cambia("F_ENTRPREV", p_f_entrprev, p_f_entrprev_sn)
            .Cambia("C_UNI1", p_c_uni1, p_c_uni1_sn).Cambia("PR_PRECIO", p_pr_precio, p_pr_precio_sn)
            .Cambia("GAALMNOM_COD", p_gaalmnom_cod, p_gaalmnom_cod_sn).Cambia("PJ_DTOMED", p_pj_dtomed, p_pj_dtomed_sn);

    public static void BORRA_GGPEDLIN(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggpedtip_cod, int p_n_pedido,
        int p_n_lin, string? p_idioma)
        => p_transaccion.Tabla("DOCLIN").Remove(p_transaccion.LineaDePedido(p_empgrupo_cod, p_emp_cod, p_lado, p_ggpedtip_cod, p_n_pedido, p_n_lin));

    /// <summary>
    /// Changes the fields whose flag is "S" of the order's address of the type given.
    /// </summary>
    public static void MODIFICA_DIRPED(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggpedtip_cod, int p_n_pedido,
        string p_tipo, string? p_idioma,
        string? p_rsocdir_cod, string? p_rsocdir_cod_ori, string p_rsocdir_cod_sn,
        string? p_dir, string? p_dir_ori, string p_dir_sn,
        string? p_cod_postal, string? p_cod_postal_ori, string p_cod_postal_sn,
        string? p_poblac_cod, string? p_poblac_cod_ori, string p_poblac_cod_sn,
        string? p_poblac_nom, string? p_poblac_nom_ori, string p_poblac_nom_sn,
        string? p_provi_cod, string? p_provi_cod_ori, string p_provi_cod_sn,
        string? p_paises_cod, string? p_paises_cod_ori, string p_paises_cod_sn,
        string? p_telefono, string? p_telefono_ori, string p_telefono_sn,
        string? p_email, string? p_email_ori, string p_email_sn,
        string? p_telefax, string? p_telefax_ori, string p_telefax_sn)
    {
        var l_cabecera = p_transaccion.CabeceraDePedido(p_empgrupo_cod, p_emp_cod, p_lado, p_ggpedtip_cod, p_n_pedido);
        (p_transaccion.Tabla("DOCDIR").Where(d => d.EsDe(l_cabecera)).Donde("TIPO", p_tipo).FirstOrDefault()
                ?? throw new KeyNotFoundException($"DOCDIR {p_ggpedtip_cod}/{p_n_pedido}/{p_tipo}"))
            .Cambia("RSOCDIR_COD", p_rsocdir_cod, p_rsocdir_cod_sn).Cambia("DIR", p_dir, p_dir_sn)
            .Cambia("COD_POSTAL", p_cod_postal, p_cod_postal_sn).Cambia("POBLAC_COD", p_poblac_cod, p_poblac_cod_sn)
            .Cambia("POBLAC_NOM", p_poblac_nom, p_poblac_nom_sn).Cambia("PROVI_COD", p_provi_cod, p_provi_cod_sn)
            .Cambia("PAISES_COD", p_paises_cod, p_paises_cod_sn).Cambia("TELEFONO", p_telefono, p_telefono_sn)
            .Cambia("EMAIL", p_email, p_email_sn).Cambia("TELEFAX", p_telefax, p_telefax_sn);
    }

    private static IEnumerable<Fila> DireccionesDeCliente(this IDbTransaction p_transaccion, string p_lado, int p_ggclipr_cod)
        => p_transaccion.Tabla("DIRECCIONES").Donde("LADO", p_lado).Donde("GGCLIPR_COD", p_ggclipr_cod);

    /// <summary>
    /// Makes a copy of the document's customer's address p_rsocdir_cod its address of the type given, in place of
    /// the one of that type it had; leaves the document as it is when the customer has no such address.
    /// </summary>
    private static void DireccionDeCliente(this IDbTransaction p_transaccion, Fila p_cabecera, string p_tipo, string? p_rsocdir_cod)
    {
        if (p_transaccion.DireccionesDeCliente(p_cabecera.Lee<string>("LADO")!, p_cabecera.Lee<int>("GGCLIPR_COD")).Donde("RSOCDIR_COD", p_rsocdir_cod ?? "").FirstOrDefault() is not Fila l_direccion)
            return;
        var l_copia = new Fila(l_direccion);
        foreach (var l_clave in p_cabecera.ConClaves())
            l_copia[l_clave.Key] = l_clave.Value;
        l_copia["TIPO"] = p_tipo;
        p_transaccion.Tabla("DOCDIR").RemoveAll(d => d.EsDe(p_cabecera) && d.Lee<string>("TIPO") == p_tipo);
        p_transaccion.Tabla("DOCDIR").Add(l_copia);
    }

    private static Fila CabeceraDePedido(this IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string p_lado, string p_ggpedtip_cod, int p_n_pedido)
        => p_transaccion.Cabeceras(p_empgrupo_cod, p_emp_cod, p_lado, "PED", p_ggpedtip_cod, p_n_pedido, null).FirstOrDefault()
            ?? throw new KeyNotFoundException($"DOCCAB {p_lado}/PED/{p_ggpedtip_cod}/{p_n_pedido}");

    private static Fila LineaDePedido(this IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string p_lado, string p_ggpedtip_cod, int p_n_pedido, int p_n_lin)
    {
        var l_cabecera = p_transaccion.CabeceraDePedido(p_empgrupo_cod, p_emp_cod, p_lado, p_ggpedtip_cod, p_n_pedido);
        return p_transaccion.Tabla("DOCLIN").Where(l => l.EsDe(l_cabecera)).Donde("N_LIN", p_n_lin).FirstOrDefault()
            ?? throw new KeyNotFoundException($"DOCLIN {p_ggpedtip_cod}/{p_n_pedido}/{p_n_lin}");
    }

    /// <summary>
    /// The order's date: F_PED on an order made from a quote (which keeps the quote's FECHA), else FECHA.
    /// </summary>
    private static DateTime? FechaDePedido(this Fila p_cabecera)
        => p_cabecera.Lee<DateTime?>("F_PED") ?? p_cabecera.Lee<DateTime?>("FECHA");

    private static Fila? TipoDePedido(this IDbTransaction p_transaccion, object? p_lado, object? p_ggpedtip_cod)
        => p_ggpedtip_cod is null ? null : p_transaccion.Tabla("TIPOSDOC").Donde("LADO", p_lado).Donde("DOCUM", "PED").Donde("COD", p_ggpedtip_cod).FirstOrDefault();

    /// <summary>
    /// An order header as the lists show it: its columns under the order's names, with the names of
    /// its type, customer, agent, state, shipping mode, business name and currency, and its amounts.
    /// </summary>
    private static Fila PedidoConNombres(this IDbTransaction p_transaccion, Fila p_cabecera, string? p_idioma)
    {
        var l_fila = p_transaccion.ConImportes(p_cabecera);
        var l_cliente = p_transaccion.Tabla("GGCLIPR").Donde("LADO", p_cabecera.Valor("LADO")).Donde("GGCLIPR_COD", p_cabecera.Valor("GGCLIPR_COD") ?? 0m).FirstOrDefault();
        l_fila["GGPEDTIP_COD"] = p_cabecera.Valor("DOCTIP");
        l_fila["GGPEDTIP_DES"] = p_transaccion.TipoDePedido(p_cabecera.Valor("LADO"), p_cabecera.Valor("DOCTIP"))?.Descripcion(p_idioma);
        l_fila["N_PEDIDO"] = p_cabecera.Valor("NUMERO");
        l_fila["F_PED"] = p_cabecera.FechaDePedido();
        l_fila["SU_REF_PED"] = p_cabecera.Valor("SU_REF") ?? p_cabecera.Valor("SU_REF_PED");
        l_fila["IMPORTE_IMPU"] = l_fila.Valor("IMPORTE_IMPUESTO");
        l_fila["GGCLIPR_NOM"] = l_cliente?.Valor("GGCLIPR_NOM");
        l_fila["GVAGENTE_DES"] = p_transaccion.Maestro("AGENTES", "GVAGENTE_COD", p_cabecera.Valor("GVAGENTE_COD"))?.Valor("GVAGENTE_NOM");
        l_fila["GGESTADO_DES"] = p_transaccion.DescripcionDeDocumento("ESTADOS", p_cabecera.Valor("LADO"), "PED", p_cabecera.Valor("GGESTADO_COD"), p_idioma);
        l_fila["GGMENVIO_DES"] = p_transaccion.Maestro("GGMENVIO", "COD", p_cabecera.Valor("GGMENVIO_COD"))?.Valor("DESCRIP");
        l_fila["RSOCIAL_NOM"] = p_transaccion.Maestro("RSOCIAL", "RSOCIAL_COD", p_cabecera.Valor("RSOCIAL_COD"))?.Valor("RSOCIAL_NOM");
        for (var l_i = 1; l_i <= 3; l_i++)
            l_fila["CLASIFCLI" + l_i] = l_fila["CLASIFPRO" + l_i] = l_cliente?.Valor("CLASIFCLI" + l_i) ?? l_cliente?.Valor("CLASIFPRO" + l_i);
        return l_fila.ConMoneda(p_transaccion, p_cabecera.Valor("MONEDAS_COD"), p_idioma);
    }

    private static int NuevaLineaDePedido(this IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggpedtip_cod, int p_n_pedido,
        string? p_gaart_cod, string? p_descrip, string? p_gaalmnom_cod, decimal p_c_uni1, decimal? p_pr_precio, decimal? p_pj_dtomed, DateTime? p_f_entrprev, string? p_motivo)
    {
        var l_cabecera = p_transaccion.CabeceraDePedido(p_empgrupo_cod, p_emp_cod, p_lado, p_ggpedtip_cod, p_n_pedido);
        var l_articulo = p_transaccion.Maestro("GAART", "GAART_COD", p_gaart_cod);
        var l_lineas = p_transaccion.Tabla("DOCLIN");
        var l_n_lin = l_lineas.Where(l => l.EsDe(l_cabecera)).Siguiente("N_LIN");
        l_lineas.Add(new Fila(l_cabecera.ConClaves())
        {
            ["N_LIN"] = (decimal)l_n_lin, ["GAART_COD"] = p_gaart_cod, ["DESCRIP"] = p_descrip ?? l_articulo?.Valor("GAART_DES"), ["GAALMNOM_COD"] = p_gaalmnom_cod,
            ["C_UNI1"] = p_c_uni1, ["C_SERV1"] = 0m, ["PR_PRECIO"] = p_pr_precio ?? l_articulo?.Lee<decimal?>("PR_PRECIO") ?? 0m, ["PJ_DTOMED"] = p_pj_dtomed ?? 0m,
            ["F_ENTRPREV"] = p_f_entrprev ?? l_cabecera.FechaDePedido(), ["MOTIVO"] = p_motivo, ["HIST_SN"] = "N"
        });
        return l_n_lin;
    }
}
