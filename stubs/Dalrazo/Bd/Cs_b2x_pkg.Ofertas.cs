using System.Data;
using System.Globalization;

namespace Dalrazo.Bd;

/// <summary>
/// Stand-in for CS_B2X_PKG: sales quotes (DOCUM "OFE" in the DOC* tables of DocumentosEnMemoria,
/// one DOCCAB row per revision), their chapters (DOCCAP), lines (DOCLIN), addresses (DOCDIR),
/// copies, revisions, acceptance as a sales order and rejection.
/// </summary>
public static partial class Cs_b2x_pkg
{
    private const string OFE = "OFE";

    /// <summary>
    /// Every revision of the quotes of the company, narrowed to the agent and customer given (and for
    /// a customer's user, to those no other user made), with names joined and amounts computed;
    /// HIST_SN is "S" for a revision that is not the last.
    /// </summary>
    public static IEnumerable<IDAME_LISTA_OFERTA> DAME_LISTA_OFERTA(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado,
        int? p_gvagente_cod, int? p_ggclipr_cod, string p_idioma, string? p_usrnom_cod, string? p_opciones)
    {
        var l_revisiones = p_transaccion.Cabeceras(p_empgrupo_cod, p_emp_cod, p_lado, OFE, null, null, null)
            .Donde("GVAGENTE_COD", p_gvagente_cod).Donde("GGCLIPR_COD", p_ggclipr_cod)
            .Where(c => p_ggclipr_cod is null || c.Lee<string>("USRNOM_COD") is not string l_usuario || l_usuario == p_usrnom_cod).ToArray();
        return (from l_revision in l_revisiones
                let l_cliente = Cliente(p_transaccion, p_lado, l_revision.Valor("GGCLIPR_COD")) ?? new Fila()
                select new Fila(p_transaccion.ConImportes(l_revision))
                {
                    ["GGOFETIP_COD"] = l_revision["DOCTIP"],
                    ["GGOFETIP_DES"] = p_transaccion.Tabla("TIPOSDOC").Donde("LADO", p_lado).Donde("DOCUM", OFE).Donde("COD", l_revision["DOCTIP"]).FirstOrDefault()?.Descripcion(p_idioma),
                    ["N_OFE"] = l_revision["NUMERO"],
                    ["F_OFE"] = l_revision.Valor("FECHA"),
                    ["SU_REF_OFE"] = l_revision.Valor("SU_REF"),
                    ["GGCLIPR_NOM"] = l_cliente.Valor("GGCLIPR_NOM"),
                    ["CLASIFCLI1"] = l_cliente.Valor("CLASIFCLI1"),
                    ["CLASIFCLI2"] = l_cliente.Valor("CLASIFCLI2"),
                    ["CLASIFCLI3"] = l_cliente.Valor("CLASIFCLI3"),
                    ["RSOCIAL_NOM"] = p_transaccion.Maestro("RSOCIAL", "RSOCIAL_COD", l_revision.Valor("RSOCIAL_COD"))?.Valor("RSOCIAL_NOM"),
                    ["GVAGENTE_DES"] = p_transaccion.Maestro("AGENTES", "GVAGENTE_COD", l_revision.Valor("GVAGENTE_COD"))?.Valor("GVAGENTE_NOM"),
                    ["GGESTADO_DES"] = p_transaccion.Tabla("ESTADOS").Donde("LADO", p_lado).Donde("DOCUM", OFE).Donde("COD", l_revision.Valor("GGESTADO_COD") ?? "").FirstOrDefault()?.Descripcion(p_idioma),
                    ["HIST_SN"] = l_revisiones.Any(o => o.EsDeLaOferta(l_revision) && o.Lee<int>("N_REVISION") > l_revision.Lee<int>("N_REVISION")) ? "S" : "N"
                }.ConMoneda(p_transaccion, l_revision.Valor("MONEDAS_COD"), p_idioma))
            .Resultado<IDAME_LISTA_OFERTA>(p_opciones);
    }

    /// <summary>
    /// A new quote with its first revision, for the user given, with the customer's agent, currency
    /// and tax; the state is the one given or else the type's initial state.
    /// </summary>
    public static void CREA_OFECAB(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggofetip_cod, DateTime? p_f_ofe,
        int p_ggclipr_cod, string? p_ggestado_cod, string? p_su_ref_ofe, string? p_comentario, string p_idioma, string? p_usrnom_cod, out int? p_n_ofe, out int? p_n_revision)
    {
        var l_numero = p_transaccion.NuevoNumero(p_lado, OFE, p_ggofetip_cod);
        var l_cabecera = new Fila
        {
            ["LADO"] = p_lado, ["DOCUM"] = OFE, ["DOCTIP"] = p_ggofetip_cod, ["NUMERO"] = (decimal)l_numero, ["N_REVISION"] = 1m,
            ["EMPGRUPO_COD"] = p_empgrupo_cod, ["EMP_COD"] = p_emp_cod, ["FECHA"] = Fecha(p_f_ofe ?? DateTime.Today),
            ["GGESTADO_COD"] = p_ggestado_cod ?? EstadoInicial(p_transaccion, p_lado, OFE, p_ggofetip_cod),
            ["SU_REF"] = p_su_ref_ofe, ["COMENTARIO"] = p_comentario, ["USRNOM_COD"] = p_usrnom_cod
        };
        p_transaccion.Tabla("DOCCAB").Add(DelCliente(p_transaccion, l_cabecera, p_ggclipr_cod));
        (p_n_ofe, p_n_revision) = (l_numero, 1);
    }

    public static void CREA_OFELIN(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggofetip_cod, int p_n_ofe,
        int p_n_revision, int p_capitulo, string? p_gaart_cod, string? p_descrip, string? p_gaalmnom_cod, decimal p_c_uni1, decimal? p_pr_precio,
        decimal? p_pj_dtomed, DateTime? p_f_entrprev, string p_idioma, string? p_motivo, out int? p_n_lin)
        => p_n_lin = NuevaLinea(p_transaccion, Revision(p_transaccion, p_empgrupo_cod, p_emp_cod, p_lado, p_ggofetip_cod, p_n_ofe, p_n_revision), p_capitulo,
            p_gaart_cod, p_descrip, p_gaalmnom_cod, p_c_uni1, p_pr_precio, p_pj_dtomed, p_f_entrprev, p_motivo);

    /// <summary>
    /// Finishes a new quote: it takes the main address of its customer's business name as its
    /// delivery and invoice address.
    /// </summary>
    public static void FINALIZA_OFERTA(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggofetip_cod, int p_n_ofe,
        int p_n_revision, string p_idioma)
    {
        var l_cabecera = Revision(p_transaccion, p_empgrupo_cod, p_emp_cod, p_lado, p_ggofetip_cod, p_n_ofe, p_n_revision);
        var l_rsocial = p_transaccion.Maestro("RSOCIAL", "RSOCIAL_COD", l_cabecera.Valor("RSOCIAL_COD"));
        var l_direccion = l_rsocial is null ? null
            : p_transaccion.Tabla("DIRECCIONES").Donde("RSOCIAL_COD", l_rsocial["RSOCIAL_COD"]).Donde("RSOCDIR_COD", l_rsocial.Valor("RSOCDIR_COD") ?? "").FirstOrDefault();
        if (l_direccion is null || p_transaccion.DeLasCabeceras("DOCDIR", [l_cabecera]).Any())
            return;
        foreach (var l_tipo in new[] { "ENV", "FAC" })
        {
            var l_copia = new Fila(l_direccion) { ["TIPO"] = l_tipo };
            foreach (var l_clave in l_cabecera.ConClaves())
                l_copia[l_clave.Key] = l_clave.Value;
            p_transaccion.Tabla("DOCDIR").Add(l_copia);
        }
    }

    /// <summary>
    /// Changes the header fields whose flag is "S" to their new value.
    /// </summary>
    public static void MODIFICA_OFECAB(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggofetip_cod, int p_n_ofe,
        int p_n_revision, string p_idioma, string? p_ggestado_cod, string? p_ggestado_cod_ori, string p_ggestado_cod_sn, string? p_su_ref_ofe,
        string? p_su_ref_ofe_ori, string p_su_ref_ofe_sn, string? p_comentario, string? p_comentario_ori, string p_comentario_sn, string? p_portpag,
        string? p_portpag_ori, string p_portpag_sn)
    {
        var l_cabecera = Revision(p_transaccion, p_empgrupo_cod, p_emp_cod, p_lado, p_ggofetip_cod, p_n_ofe, p_n_revision);
        l_cabecera.Cambia("GGESTADO_COD", p_ggestado_cod, p_ggestado_cod_sn);
        l_cabecera.Cambia("SU_REF", p_su_ref_ofe, p_su_ref_ofe_sn);
        l_cabecera.Cambia("COMENTARIO", p_comentario, p_comentario_sn);
        l_cabecera.Cambia("PORTPAG", p_portpag, p_portpag_sn);
    }

    /// <summary>
    /// A new revision, one more than the last, copied from the last one with the date given.
    /// </summary>
    public static void CREA_REVISION(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggofetip_cod, int p_n_ofe,
        DateTime p_f_revision, string p_idioma, out int? p_n_revision)
    {
        var l_ultima = p_transaccion.Cabeceras(p_empgrupo_cod, p_emp_cod, p_lado, OFE, p_ggofetip_cod, p_n_ofe, null).MaxBy(c => c.Lee<int>("N_REVISION"))!;
        p_n_revision = l_ultima.Lee<int>("N_REVISION") + 1;
        p_transaccion.CopiaDocumento(l_ultima, OFE, p_ggofetip_cod, p_n_ofe, p_n_revision.Value)["FECHA"] = Fecha(p_f_revision);
    }

    public static void BORRA_REVISION(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggofetip_cod, int p_n_ofe,
        int p_n_revision, string p_idioma)
        => Borra(p_transaccion, p_transaccion.Cabeceras(p_empgrupo_cod, p_emp_cod, p_lado, OFE, p_ggofetip_cod, p_n_ofe, p_n_revision));

    public static void BORRA_OFER_COMP(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggofetip_cod, int p_n_ofe, string p_idioma)
        => Borra(p_transaccion, p_transaccion.Cabeceras(p_empgrupo_cod, p_emp_cod, p_lado, OFE, p_ggofetip_cod, p_n_ofe, null));

    /// <summary>
    /// A new quote of the same type (revision 1) for the customer and date given, copied from a
    /// revision; with "RECALCULA" the lines take their articles' prices and discounts again, with
    /// "FIJA" they keep theirs.
    /// </summary>
    public static void COPIA_OFERTA(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggofetip_cod, int p_n_ofe,
        int p_n_revision, int p_ggclipr_cod, DateTime p_f_ofe, string p_recalcula, string p_idioma, out string? p_ggofetip_cod_nuevo, out int? p_n_ofe_nueva)
    {
        var l_copia = p_transaccion.CopiaDocumento(Revision(p_transaccion, p_empgrupo_cod, p_emp_cod, p_lado, p_ggofetip_cod, p_n_ofe, p_n_revision), OFE, p_ggofetip_cod, null, 1);
        DelCliente(p_transaccion, l_copia, p_ggclipr_cod);
        l_copia["FECHA"] = Fecha(p_f_ofe);
        l_copia["GGESTADO_COD"] = EstadoInicial(p_transaccion, p_lado, OFE, p_ggofetip_cod);
        foreach (var l_linea in p_transaccion.DeLasCabeceras("DOCLIN", [l_copia]))
            if (p_recalcula == "RECALCULA" && p_transaccion.Maestro("GAART", "GAART_COD", l_linea.Valor("GAART_COD")) is Fila l_articulo)
            {
                l_linea["PR_PRECIO"] = l_articulo.Valor("PR_PRECIO");
                l_linea["PJ_DTOMED"] = l_articulo.Valor("DESCUENTO") ?? 0m;
            }
        (p_ggofetip_cod_nuevo, p_n_ofe_nueva) = (p_ggofetip_cod, l_copia.Lee<int>("NUMERO"));
    }

    /// <summary>
    /// Accepts a revision: it becomes "A" and is copied as a new sales order of the order type that
    /// matches the quote type (OF2 gives PV2), or else PV, with the customer's address p_rsocdir_cod as
    /// delivery address (else the quote's) and the comment given.
    /// </summary>
    public static void ACEPTA_OFERTA(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggofetip_cod, int p_n_ofe,
        int p_n_revision, string p_idioma, string? p_rsocdir_cod, string? p_comentario, out string? p_ggpedven_tip, out int? p_n_pedido)
    {
        var l_oferta = Revision(p_transaccion, p_empgrupo_cod, p_emp_cod, p_lado, p_ggofetip_cod, p_n_ofe, p_n_revision);
        var l_tipo = "PV" + p_ggofetip_cod[Math.Min(2, p_ggofetip_cod.Length)..];
        if (!p_transaccion.Tabla("TIPOSDOC").Donde("LADO", p_lado).Donde("DOCUM", "PED").Donde("COD", l_tipo).Any())
            l_tipo = "PV";
        l_oferta["GGESTADO_COD"] = "A";
        var l_pedido = p_transaccion.CopiaDocumento(l_oferta, "PED", l_tipo);
        l_pedido["GGESTADO_COD"] = EstadoInicial(p_transaccion, p_lado, "PED", l_tipo);
        l_pedido["FECHA"] = Fecha(DateTime.Today);
        l_pedido["HIST_SN"] = "N";
        l_pedido["GGOFETIP_COD"] = p_ggofetip_cod;
        l_pedido["N_OFE"] = (decimal)p_n_ofe;
        p_transaccion.DireccionDeCliente(l_pedido, "ENV", p_rsocdir_cod);
        l_pedido["COMENTARIO"] = p_comentario ?? l_oferta.Valor("COMENTARIO");
        (p_ggpedven_tip, p_n_pedido) = (l_tipo, l_pedido.Lee<int>("NUMERO"));
    }

    /// <summary>
    /// Rejects a revision: it becomes "R" with the reason and comment given.
    /// </summary>
    public static void RECHAZA_OFERTA(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggofetip_cod, int p_n_ofe,
        int p_n_revision, string p_motivo_cod, string p_comentario, string p_idioma)
    {
        var l_oferta = Revision(p_transaccion, p_empgrupo_cod, p_emp_cod, p_lado, p_ggofetip_cod, p_n_ofe, p_n_revision);
        l_oferta["GGESTADO_COD"] = "R";
        l_oferta["MOTIVO_COD"] = p_motivo_cod;
        l_oferta["COMENTARIO"] = p_comentario;
    }

    /// <summary>
    /// The chapters of a revision, each with the amount of its lines.
    /// </summary>
    public static IEnumerable<IDAME_CAPITULOS> DAME_CAPITULOS(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggofetip_cod,
        int p_n_ofe, int p_n_revision, string p_idioma, string? p_opciones)
    {
        var l_cabeceras = p_transaccion.Cabeceras(p_empgrupo_cod, p_emp_cod, p_lado, OFE, p_ggofetip_cod, p_n_ofe, p_n_revision).ToArray();
        var l_lineas = p_transaccion.DeLasCabeceras("DOCLIN", l_cabeceras);
        return p_transaccion.DeLasCabeceras("DOCCAP", l_cabeceras)
            .Select(c => new Fila(c) { ["IMPORTE"] = l_lineas.Donde("CAPITULO", c.Valor("CAPITULO")).Sum(DocumentosEnMemoria.ImporteLinea) })
            .Resultado<IDAME_CAPITULOS>(p_opciones);
    }

    public static void CREA_CAPITULO(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggofetip_cod, int p_n_ofe,
        int p_n_revision, string p_descrip, string p_idioma, out int? p_capitulo)
    {
        var l_cabecera = Revision(p_transaccion, p_empgrupo_cod, p_emp_cod, p_lado, p_ggofetip_cod, p_n_ofe, p_n_revision);
        p_capitulo = p_transaccion.DeLasCabeceras("DOCCAP", [l_cabecera]).Siguiente("CAPITULO");
        p_transaccion.Tabla("DOCCAP").Add(new Fila(l_cabecera.ConClaves()) { ["CAPITULO"] = (decimal)p_capitulo, ["DESCRIP"] = p_descrip });
    }

    public static void MODIFICA_CAPITULO(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggofetip_cod, int p_n_ofe,
        int p_n_revision, int p_capitulo, string p_idioma, string? p_descrip, string? p_descrip_ori, string p_descrip_sn)
    {
        var l_cabecera = Revision(p_transaccion, p_empgrupo_cod, p_emp_cod, p_lado, p_ggofetip_cod, p_n_ofe, p_n_revision);
        foreach (var l_capitulo in p_transaccion.DeLasCabeceras("DOCCAP", [l_cabecera]).Donde("CAPITULO", p_capitulo))
            l_capitulo.Cambia("DESCRIP", p_descrip, p_descrip_sn);
    }

    /// <summary>
    /// Deletes the chapter and its lines.
    /// </summary>
    public static void BORRA_CAPITULO(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggofetip_cod, int p_n_ofe,
        int p_n_revision, int p_capitulo, string p_idioma)
    {
        var l_cabecera = Revision(p_transaccion, p_empgrupo_cod, p_emp_cod, p_lado, p_ggofetip_cod, p_n_ofe, p_n_revision);
        foreach (var l_tabla in new[] { "DOCCAP", "DOCLIN" })
            p_transaccion.Tabla(l_tabla).RemoveAll(f => f.EsDe(l_cabecera) && f.Lee<int?>("CAPITULO") == p_capitulo);
    }

    /// <summary>
    /// The lines of a chapter, with the article, unit, warehouse and currency names, their amount
    /// and whether the article's available quantity covers them.
    /// </summary>
    public static IEnumerable<IDAME_LIN_CAPITULOS> DAME_LIN_CAPITULOS(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado,
        string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo, string p_idioma, string? p_opciones)
    {
        var l_cabeceras = p_transaccion.Cabeceras(p_empgrupo_cod, p_emp_cod, p_lado, OFE, p_ggofetip_cod, p_n_ofe, p_n_revision).ToArray();
        var l_historica = p_transaccion.Cabeceras(p_empgrupo_cod, p_emp_cod, p_lado, OFE, p_ggofetip_cod, p_n_ofe, null).Any(c => c.Lee<int>("N_REVISION") > p_n_revision);
        return p_transaccion.DeLasCabeceras("DOCLIN", l_cabeceras).Donde("CAPITULO", p_capitulo)
            .Select(l => (Linea: l, Articulo: p_transaccion.Maestro("GAART", "GAART_COD", l.Valor("GAART_COD")) ?? new Fila()))
            .Select(l => new Fila(l.Linea)
            {
                ["GAART_DES"] = l.Articulo.Valor("GAART_DES"),
                ["GAUNITIP_UNI1"] = l.Articulo.Valor("GAUNITIP_UNI1"),
                ["GAUNITIP_UNI1_DES"] = l.Articulo.Valor("GAUNITIP_UNI1_DES"),
                ["DISPONIBILIDAD"] = l.Articulo.Lee<decimal?>("CANTIDADDISPONIBLE") >= l.Linea.Lee<decimal?>("C_UNI1") ? "S" : "N",
                ["F_DISPONIBLE"] = l.Articulo.Valor("F_DISPONIBLE"),
                ["GAALMNOM_DES"] = p_transaccion.Maestro("ALMACENES", "COD", l.Linea.Valor("GAALMNOM_COD"))?.Descripcion(p_idioma),
                ["IMPORTE"] = DocumentosEnMemoria.ImporteLinea(l.Linea),
                ["HIST_SN"] = l_historica ? "S" : "N"
            }.ConMoneda(p_transaccion, l_cabeceras.FirstOrDefault()?.Valor("MONEDAS_COD"), p_idioma))
            .Resultado<IDAME_LIN_CAPITULOS>(p_opciones);
    }

    public static void CREA_GGOFELIN(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggofetip_cod, int p_n_ofe,
        int p_capitulo, int p_n_revision, string p_idioma, string? p_gaart_cod, string? p_descrip, string? p_gaalmnom_cod, decimal p_c_uni1,
        decimal? p_pr_precio, decimal? p_pj_dtomed, DateTime? p_f_entrprev, string? p_motivo, out int? p_n_lin)
        => p_n_lin = NuevaLinea(p_transaccion, Revision(p_transaccion, p_empgrupo_cod, p_emp_cod, p_lado, p_ggofetip_cod, p_n_ofe, p_n_revision), p_capitulo,
            p_gaart_cod, p_descrip, p_gaalmnom_cod, p_c_uni1, p_pr_precio, p_pj_dtomed, p_f_entrprev, p_motivo);

    /// <summary>
    /// Changes the line fields whose flag is "S" to their new value.
    /// </summary>
    public static void MODIFICA_GGOFELIN(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggofetip_cod, int p_n_ofe,
        int p_capitulo, int p_n_revision, int p_n_lin, string p_idioma,
        string? p_motivo, string? p_motivo_ori, string p_motivo_sn, string? p_gaart_cod, string? p_gaart_cod_ori, string p_gaart_cod_sn,
        string? p_descrip, string? p_descrip_ori, string p_descrip_sn, string? p_gaalmnom_cod, string? p_gaalmnom_cod_ori, string p_gaalmnom_cod_sn,
        decimal? p_c_uni1, decimal? p_c_uni1_ori, string p_c_uni1_sn, decimal? p_pr_precio, decimal? p_pr_precio_ori, string p_pr_precio_sn,
        DateTime? p_f_entrprev, DateTime? p_f_entrprev_ori, string p_f_entrprev_sn, decimal? p_pj_dtomed, decimal? p_pj_dtomed_ori, string p_pj_dtomed_sn)
    {
        var l_linea = Linea(p_transaccion, p_empgrupo_cod, p_emp_cod, p_lado, p_ggofetip_cod, p_n_ofe, p_n_revision, p_capitulo, p_n_lin);
        l_linea.Cambia("MOTIVO", p_motivo, p_motivo_sn);
        l_linea.Cambia("GAART_COD", p_gaart_cod, p_gaart_cod_sn);
        l_linea.Cambia("DESCRIP", p_descrip, p_descrip_sn);
        l_linea.Cambia("GAALMNOM_COD", p_gaalmnom_cod, p_gaalmnom_cod_sn);
        l_linea.Cambia("C_UNI1", p_c_uni1, p_c_uni1_sn);
        l_linea.Cambia("PR_PRECIO", p_pr_precio, p_pr_precio_sn);
        l_linea.Cambia("F_ENTRPREV", Fecha(p_f_entrprev), p_f_entrprev_sn);
        l_linea.Cambia("PJ_DTOMED", p_pj_dtomed, p_pj_dtomed_sn);
    }

    public static void BORRA_GGOFELIN(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggofetip_cod, int p_n_ofe,
        int p_n_revision, int p_capitulo, int p_n_lin, string p_idioma)
        => p_transaccion.Tabla("DOCLIN").Remove(Linea(p_transaccion, p_empgrupo_cod, p_emp_cod, p_lado, p_ggofetip_cod, p_n_ofe, p_n_revision, p_capitulo, p_n_lin));

    /// <summary>
    /// The values of a new line (no line number) or of a changed one after the field named changes:
    /// an article gives its description and price; a delivery date before the quote's is moved to
    /// it with a note; the other values come from the input, else the line; the amount follows.
    /// </summary>
    public static void CREMOD_GGOFELIN(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggofetip_cod, int p_n_ofe,
        int p_n_revision, int? p_capitulo, int? p_n_lin, string p_idioma, string? p_gaart_cod, DateTime? p_f_entrprev, decimal? p_c_uni1, decimal? p_pr_precio,
        string p_campo, out string? p_gaart_des, out string? p_descrip, out DateTime? p_f_entrprev_sal, out decimal? p_c_uni1_sal, out decimal? p_pr_precio_sal,
        out string? p_obser, out decimal? p_importe)
    {
        var l_cabecera = Revision(p_transaccion, p_empgrupo_cod, p_emp_cod, p_lado, p_ggofetip_cod, p_n_ofe, p_n_revision);
        var l_linea = p_n_lin is null ? new Fila() : p_transaccion.DeLasCabeceras("DOCLIN", [l_cabecera]).Donde("CAPITULO", p_capitulo).Donde("N_LIN", p_n_lin).Single();
        var l_gaart_cod = p_gaart_cod ?? l_linea.Lee<string>("GAART_COD");
        p_gaart_des = p_transaccion.Maestro("GAART", "GAART_COD", l_gaart_cod)?.Lee<string>("GAART_DES");
        p_descrip = p_campo == "GAART_COD" ? p_gaart_des : l_linea.Lee<string>("DESCRIP") ?? p_gaart_des;
        p_pr_precio_sal = p_campo == "GAART_COD" ? Precio(p_transaccion, l_gaart_cod) : p_pr_precio ?? l_linea.Lee<decimal?>("PR_PRECIO");
        p_c_uni1_sal = p_c_uni1 ?? l_linea.Lee<decimal?>("C_UNI1");
        var l_f_ofe = l_cabecera.Lee<DateTime>("FECHA");
        p_f_entrprev_sal = p_f_entrprev ?? l_linea.Lee<DateTime?>("F_ENTRPREV") ?? l_f_ofe;
        p_obser = null;
        if (p_campo == "F_ENTRPREV" && p_f_entrprev_sal < l_f_ofe)
            (p_f_entrprev_sal, p_obser) = (l_f_ofe, FormattableString.Invariant($"La fecha de entrega no puede ser anterior al {l_f_ofe:dd/MM/yyyy}"));
        p_importe = DocumentosEnMemoria.ImporteLinea(new Fila { ["C_UNI1"] = p_c_uni1_sal, ["PR_PRECIO"] = p_pr_precio_sal, ["PJ_DTOMED"] = l_linea.Valor("PJ_DTOMED") });
    }

    /// <summary>
    /// Changes the address fields whose flag is "S" to their new value.
    /// </summary>
    public static void MODIFICA_DIROFE(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggofetip_cod, int p_n_ofe,
        int p_n_revision, string p_tipo, string p_idioma,
        string? p_rsocdir_cod, string? p_rsocdir_cod_ori, string p_rsocdir_cod_sn, string? p_dir, string? p_dir_ori, string p_dir_sn,
        string? p_cod_postal, string? p_cod_postal_ori, string p_cod_postal_sn, string? p_poblac_cod, string? p_poblac_cod_ori, string p_poblac_cod_sn,
        string? p_poblac_nom, string? p_poblac_nom_ori, string p_poblac_nom_sn, string? p_provi_cod, string? p_provi_cod_ori, string p_provi_cod_sn,
        string? p_paises_cod, string? p_paises_cod_ori, string p_paises_cod_sn, string? p_telefono, string? p_telefono_ori, string p_telefono_sn,
        string? p_email, string? p_email_ori, string p_email_sn, string? p_telefax, string? p_telefax_ori, string p_telefax_sn)
    {
        var l_cabecera = Revision(p_transaccion, p_empgrupo_cod, p_emp_cod, p_lado, p_ggofetip_cod, p_n_ofe, p_n_revision);
        var l_direccion = p_transaccion.DeLasCabeceras("DOCDIR", [l_cabecera]).Donde("TIPO", p_tipo).Single();
        l_direccion.Cambia("RSOCDIR_COD", p_rsocdir_cod, p_rsocdir_cod_sn);
        l_direccion.Cambia("DIR", p_dir, p_dir_sn);
        l_direccion.Cambia("COD_POSTAL", p_cod_postal, p_cod_postal_sn);
        l_direccion.Cambia("POBLAC_COD", p_poblac_cod, p_poblac_cod_sn);
        l_direccion.Cambia("POBLAC_NOM", p_poblac_nom, p_poblac_nom_sn);
        l_direccion.Cambia("PROVI_COD", p_provi_cod, p_provi_cod_sn);
        l_direccion.Cambia("PAISES_COD", p_paises_cod, p_paises_cod_sn);
        l_direccion.Cambia("TELEFONO", p_telefono, p_telefono_sn);
        l_direccion.Cambia("EMAIL", p_email, p_email_sn);
        l_direccion.Cambia("TELEFAX", p_telefax, p_telefax_sn);
    }

    private static Fila Revision(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggofetip_cod, int p_n_ofe, int p_n_revision)
        => p_transaccion.Cabeceras(p_empgrupo_cod, p_emp_cod, p_lado, OFE, p_ggofetip_cod, p_n_ofe, p_n_revision).Single();

    private static Fila Linea(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string p_ggofetip_cod, int p_n_ofe,
        int p_n_revision, int p_capitulo, int p_n_lin)
        => p_transaccion.DeLasCabeceras("DOCLIN", [Revision(p_transaccion, p_empgrupo_cod, p_emp_cod, p_lado, p_ggofetip_cod, p_n_ofe, p_n_revision)])
            .Donde("CAPITULO", p_capitulo).Donde("N_LIN", p_n_lin).Single();

    /// <summary>
    /// Adds a line to the revision, numbered after its last one: the article's description and
    /// price where none is given, no discount, delivery on the quote's date.
    /// </summary>
    private static int NuevaLinea(IDbTransaction p_transaccion, Fila p_cabecera, int p_capitulo, string? p_gaart_cod, string? p_descrip, string? p_gaalmnom_cod,
        decimal p_c_uni1, decimal? p_pr_precio, decimal? p_pj_dtomed, DateTime? p_f_entrprev, string? p_motivo)
    {
        var l_n_lin = p_transaccion.DeLasCabeceras("DOCLIN", [p_cabecera]).Siguiente("N_LIN");
        p_transaccion.Tabla("DOCLIN").Add(new Fila(p_cabecera.ConClaves())
        {
            ["N_LIN"] = (decimal)l_n_lin, ["CAPITULO"] = (decimal)p_capitulo, ["GAART_COD"] = p_gaart_cod,
            ["DESCRIP"] = p_descrip ?? p_transaccion.Maestro("GAART", "GAART_COD", p_gaart_cod)?.Valor("GAART_DES"), ["GAALMNOM_COD"] = p_gaalmnom_cod,
            ["C_UNI1"] = p_c_uni1, ["PR_PRECIO"] = p_pr_precio ?? Precio(p_transaccion, p_gaart_cod) ?? 0m, ["PJ_DTOMED"] = p_pj_dtomed ?? 0m,
            ["F_ENTRPREV"] = Fecha(p_f_entrprev) ?? p_cabecera.Valor("FECHA"), ["MOTIVO"] = p_motivo
        });
        return l_n_lin;
    }

    /// <summary>
    /// Deletes the revisions given with all their rows.
    /// </summary>
    private static void Borra(IDbTransaction p_transaccion, IEnumerable<Fila> p_cabeceras)
    {
        var l_cabeceras = p_cabeceras.ToArray();
        foreach (var l_tabla in new[] { "DOCLIN", "DOCDIR", "DOCDTO", "DOCREC", "DOCCAP", "DOCCAB" })
            p_transaccion.Tabla(l_tabla).RemoveAll(f => l_cabeceras.Any(f.EsDe));
    }

    /// <summary>
    /// The header for the customer given, with its agent, currency, business name and tax.
    /// </summary>
    private static Fila DelCliente(IDbTransaction p_transaccion, Fila p_cabecera, int p_ggclipr_cod)
    {
        var l_cliente = Cliente(p_transaccion, p_cabecera.Lee<string>("LADO"), p_ggclipr_cod) ?? new Fila();
        p_cabecera["GGCLIPR_COD"] = (decimal)p_ggclipr_cod;
        foreach (var l_columna in new[] { "GVAGENTE_COD", "MONEDAS_COD", "RSOCIAL_COD", "PJ_IMPUESTO" })
            p_cabecera[l_columna] = l_cliente.Valor(l_columna);
        return p_cabecera;
    }

    private static Fila? Cliente(IDbTransaction p_transaccion, object? p_lado, object? p_ggclipr_cod)
        => p_ggclipr_cod is null ? null : p_transaccion.Tabla("GGCLIPR").Donde("LADO", p_lado).Donde("GGCLIPR_COD", p_ggclipr_cod).FirstOrDefault();

    /// <summary>
    /// The article's price; none for an unknown article.
    /// </summary>
    internal static decimal? Precio(IDbTransaction p_transaccion, string? p_gaart_cod)
        => p_transaccion.Maestro("GAART", "GAART_COD", p_gaart_cod)?.Lee<decimal?>("PR_PRECIO");

    internal static string? EstadoInicial(IDbTransaction p_transaccion, string p_lado, string p_docum, string p_doctip)
        => p_transaccion.Tabla("TIPOSDOC").Donde("LADO", p_lado).Donde("DOCUM", p_docum).Donde("COD", p_doctip).FirstOrDefault()?.Lee<string>("GGESTADO_COD") ?? "P";

    private static bool EsDeLaOferta(this Fila p_revision, Fila p_otra)
        => new[] { "LADO", "DOCUM", "DOCTIP", "NUMERO" }.All(c => Equals(p_revision.Valor(c), p_otra.Valor(c)));

    private static string? Fecha(DateTime? p_fecha) => p_fecha?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
}
