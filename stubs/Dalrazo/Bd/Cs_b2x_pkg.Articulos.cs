using System.Data;
using Dalrazo.Bd.Llamadas;

namespace Dalrazo.Bd;

/// <summary>
/// Stand-in for CS_B2X_PKG: articles with their prices for a customer (GAART, customer discounts
/// GAARTDTO, related articles GAARTREL, images GAARTIMG), the catalogue over the article
/// classifications (CLASIF_VALORES of DOMINIO "GA", levels CLASIFPROD1..5) and the customer's cart
/// (header CARRITOS, lines CARRLIN), which a confirmation turns into a sales order in DOCCAB/DOCLIN.
/// </summary>
public static partial class Cs_b2x_pkg
{
    public static IEnumerable<IDAME_LISTA_ARTICULOS> DAME_LISTA_ARTICULOS(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_idioma, int? p_ggclipr_cod, int? p_gvagente_cod, string p_tip_imagen, DateTime p_fecha, int p_pagina, string? p_opciones)
        => Articulos(p_transaccion, p_empgrupo_cod, p_emp_cod, p_ggclipr_cod, p_tip_imagen, p_fecha, p_idioma).Resultado<IDAME_LISTA_ARTICULOS>(p_opciones);

    public static IEnumerable<IDAME_GAART_ACCES> DAME_GAART_ACCES(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, int? p_ggclipr_cod, string p_gaart_cod, string p_idioma, DateTime p_fecha, int p_pagina, string? p_opciones)
        => Relacionados(p_transaccion, p_empgrupo_cod, p_emp_cod, p_ggclipr_cod, p_gaart_cod, "A", p_fecha, p_idioma)
            .Select(a => new Fila(a) { ["DESCRIP"] = a["GAART_DES"], ["PRECIO"] = a["PR_PRECIO"] })
            .Resultado<IDAME_GAART_ACCES>(p_opciones);

    /// <summary>
    /// The articles related to the given one by a relation of the type given (p_tipo).
    /// </summary>
    public static IEnumerable<IDAME_GAART_RELAC> DAME_GAART_RELAC(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, int? p_ggclipr_cod, string p_gaart_cod, string p_tipo, string p_idioma, DateTime p_fecha, int p_pagina, string? p_opciones)
        => Relacionados(p_transaccion, p_empgrupo_cod, p_emp_cod, p_ggclipr_cod, p_gaart_cod, p_tipo, p_fecha, p_idioma).Resultado<IDAME_GAART_RELAC>(p_opciones);

    public static IEnumerable<IDAME_GAART_IMAGEN> DAME_GAART_IMAGEN(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_gaart_cod, string p_tipo, string p_idioma, string? p_opciones)
        => (Gaart(p_transaccion, p_empgrupo_cod, p_emp_cod).Donde("GAART_COD", p_gaart_cod).Any() ? Imagenes(p_transaccion, p_gaart_cod, p_tipo) : [])
            .Resultado<IDAME_GAART_IMAGEN>(p_opciones);

    /// <summary>
    /// The order lines of the article (null: of every article), newest order first, at most p_max_contador.
    /// </summary>
    public static IEnumerable<IDAME_HIST_PEDIDOS> DAME_HIST_PEDIDOS(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, string? p_gaart_cod, int p_max_contador)
        => (from l_cabecera in p_transaccion.DelDocumento("DOCCAB", p_lado, "PED").Donde("EMPGRUPO_COD", p_empgrupo_cod).Donde("EMP_COD", p_emp_cod)
                .OrderByDescending(c => c.Lee<DateTime?>("FECHA")).ThenByDescending(c => c.Lee<int?>("NUMERO"))
            from l_linea in p_transaccion.Tabla("DOCLIN").Where(l => l.EsDe(l_cabecera)).Donde("GAART_COD", p_gaart_cod)
            select new Fila { ["DOCUMENTO"] = $"{l_cabecera["DOCTIP"]}/{l_cabecera["NUMERO"]}", ["GAART_COD"] = l_linea["GAART_COD"] })
            .Take(p_max_contador).Resultado<IDAME_HIST_PEDIDOS>(null);

    public static IEnumerable<IDAME_LISTA_GAARTBUSC> DAME_LISTA_GAARTBUSC(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_idioma, string p_tip_imagen, string? p_opciones)
        => Articulos(p_transaccion, p_empgrupo_cod, p_emp_cod, null, p_tip_imagen, DateTime.Today, p_idioma).Resultado<IDAME_LISTA_GAARTBUSC>(p_opciones);

    /// <summary>
    /// The classifications under the path p_lista_gaclasif_cod ("code1,code2…", one code a level): the
    /// values whose parent is its last code; an empty path gives the first level, "*" every level.
    /// </summary>
    public static IEnumerable<IDAME_CLASIFART> DAME_CLASIFART(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string? p_lista_gaclasif_cod, string p_idioma, string? p_opciones)
    {
        var l_valores = Clasificaciones(p_transaccion);
        if (p_lista_gaclasif_cod != "*")
            l_valores = l_valores.Where(v => OpcionesDeLlamada.Iguales(v.Valor("PADRE"), Ruta(p_lista_gaclasif_cod).LastOrDefault() ?? ""));
        return l_valores.Resultado<IDAME_CLASIFART>(p_opciones);
    }

    /// <summary>
    /// The articles under the classification path (see DAME_CLASIFART), narrowed by the catalogue
    /// filter p_opciones_catalogo, then filtered, ordered and paged by p_opciones.
    /// </summary>
    public static IEnumerable<IDAME_LISTA_CATALOGO> DAME_LISTA_CATALOGO(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_idioma, int? p_ggclipr_cod, int? p_gvagente_cod, string p_tip_imagen, DateTime p_fecha, decimal p_cache, string? p_lista_gaclasif, string? p_opciones_catalogo, string? p_opciones)
        => DelCatalogo(Articulos(p_transaccion, p_empgrupo_cod, p_emp_cod, p_ggclipr_cod, p_tip_imagen, p_fecha, p_idioma), p_lista_gaclasif, p_opciones_catalogo)
            .Resultado<IDAME_LISTA_CATALOGO>(p_opciones);

    /// <summary>
    /// The values of the article column p_campo among the catalogue's articles (as DAME_LISTA_CATALOGO
    /// chooses them), each with the number of articles that have it; a classification code comes
    /// with its description.
    /// </summary>
    public static IEnumerable<IDAME_CLASIFART_CONT_P> DAME_CLASIFART_CONT_P(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_campo, string? p_lista_gaclasif_cod, string? p_opciones_catalogo, string p_idioma, string? p_opciones)
        => (from l_articulo in DelCatalogo(Articulos(p_transaccion, p_empgrupo_cod, p_emp_cod, null, null, DateTime.Today, p_idioma), p_lista_gaclasif_cod, p_opciones_catalogo)
            let l_cod = l_articulo.Lee<string>(p_campo)
            where !string.IsNullOrEmpty(l_cod)
            group l_articulo by l_cod into l_grupo
            let l_valor = Clasificaciones(p_transaccion).Donde("COD", l_grupo.Key).FirstOrDefault()
            select new Fila { ["COD"] = l_grupo.Key, ["DESCRIP"] = l_valor?["DESCRIP"] ?? l_grupo.Key, ["IMAGEN"] = l_valor?.Valor("IMAGEN"), ["NUMART"] = (decimal)l_grupo.Count() })
            .Resultado<IDAME_CLASIFART_CONT_P>(p_opciones);

    /// <summary>
    /// The header of the customer's cart: the payment method of the customer's default business-name
    /// condition (RSOCCONDI); commercial discount from CARRITOS; amount, discount amount and weighted
    /// discount % from its lines; shipping PORTES (CARRITOS) while the amount is under PORTES_MINIMO.
    /// </summary>
    public static void DAME_CAB_CARRITO(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, int? p_ggclipr_cod, string p_idioma, out string? p_cpago_cod, out string? p_cpago_des, out decimal? p_importe, out decimal? p_imp_portes, out decimal? p_desc_pon, out decimal? p_imp_dto, out string? p_dtocom_cod, out decimal? p_dtocom_des)
    {
        var l_cabecera = Carrito(p_transaccion, "CARRITOS", p_empgrupo_cod, p_emp_cod, p_lado, p_ggclipr_cod).FirstOrDefault() ?? new Fila();
        var l_lineas = LineasCarrito(p_transaccion, p_empgrupo_cod, p_emp_cod, p_lado, p_ggclipr_cod, p_idioma).ToArray();
        var l_bruto = l_lineas.Sum(l => Math.Round(l.Lee<decimal>("C_UNI1") * l.Lee<decimal>("PR_PRECIO"), 2));
        p_importe = l_lineas.Sum(l => l.Lee<decimal>("IMPORTE"));
        p_imp_dto = l_bruto - p_importe;
        p_desc_pon = l_bruto == 0 ? 0 : Math.Round(p_imp_dto.Value * 100 / l_bruto, 2);
        p_imp_portes = p_importe < (l_cabecera.Lee<decimal?>("PORTES_MINIMO") ?? 0) ? l_cabecera.Lee<decimal?>("PORTES") : 0;
        var l_cliente = p_transaccion.Tabla("GGCLIPR").Donde("LADO", p_lado).Donde("GGCLIPR_COD", p_ggclipr_cod).FirstOrDefault() ?? new Fila();
        p_cpago_cod = p_transaccion.Tabla("RSOCCONDI").Donde("RSOCIAL_COD", l_cliente.Valor("RSOCIAL_COD") ?? "").Donde("COD", l_cliente.Valor("RSOCCONDI_DEF") ?? "")
            .FirstOrDefault()?.Lee<string>("FPAGO_COD");
        p_cpago_des = (string?)p_transaccion.Maestro("FPAGO", "COD", p_cpago_cod)?.Descripcion(p_idioma);
        p_dtocom_cod = l_cabecera.Lee<string>("DTOCOM_COD");
        p_dtocom_des = l_cabecera.Lee<decimal?>("DTOCOM_DES");
    }

    public static IEnumerable<IDAME_LIN_CARRITO> DAME_LIN_CARRITO(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, int? p_ggclipr_cod, string p_idioma, string? p_opciones)
        => LineasCarrito(p_transaccion, p_empgrupo_cod, p_emp_cod, p_lado, p_ggclipr_cod, p_idioma).Resultado<IDAME_LIN_CARRITO>(p_opciones);

    /// <summary>
    /// Adds the article to the customer's cart at the article's price and the customer's discount.
    /// </summary>
    public static void CREA_OFELIN_CARRITO(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, int? p_ggclipr_cod, string p_gaart_cod, decimal p_c_uni1, string p_idioma, out int? p_n_item)
    {
        var l_articulo = Articulos(p_transaccion, p_empgrupo_cod, p_emp_cod, p_ggclipr_cod, null, DateTime.Today, p_idioma).Donde("GAART_COD", p_gaart_cod).First();
        p_n_item = Carrito(p_transaccion, "CARRLIN", p_empgrupo_cod, p_emp_cod, p_lado, p_ggclipr_cod).Siguiente("N_ITEM");
        p_transaccion.Tabla("CARRLIN").Add(new Fila
        {
            ["EMPGRUPO_COD"] = p_empgrupo_cod, ["EMP_COD"] = p_emp_cod, ["LADO"] = p_lado, ["GGCLIPR_COD"] = (decimal?)p_ggclipr_cod,
            ["N_ITEM"] = (decimal)p_n_item, ["GAART_COD"] = p_gaart_cod, ["DESCRIP"] = l_articulo["GAART_DES"],
            ["C_UNI1"] = p_c_uni1, ["PR_PRECIO"] = l_articulo["PR_PRECIO"], ["PJ_DTOMED"] = l_articulo["DESCUENTO"]
        });
    }

    public static void MODIF_OFELIN_CARRITO(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, int? p_ggclipr_cod, int p_n_item, decimal? p_c_uni1, decimal? p_c_uni1_ori, string p_c_uni1_sn, string p_idioma)
    {
        if (p_c_uni1_sn == "S")
            foreach (var l_linea in Carrito(p_transaccion, "CARRLIN", p_empgrupo_cod, p_emp_cod, p_lado, p_ggclipr_cod).Donde("N_ITEM", p_n_item))
                l_linea["C_UNI1"] = p_c_uni1;
    }

    public static void BORRA_OFELIN_CARRITO(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, int? p_ggclipr_cod, int p_n_item, string p_idioma)
        => BorraLineas(p_transaccion, Carrito(p_transaccion, "CARRLIN", p_empgrupo_cod, p_emp_cod, p_lado, p_ggclipr_cod).Donde("N_ITEM", p_n_item));

    public static void BORRA_CARRITO(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, int? p_ggclipr_cod, string p_idioma)
        => BorraLineas(p_transaccion, Carrito(p_transaccion, "CARRLIN", p_empgrupo_cod, p_emp_cod, p_lado, p_ggclipr_cod));

    /// <summary>
    /// Turns the customer's cart into a new finished sales order (LADO "V", DOCUM "PED", DOCTIP "PV", the
    /// type's initial state) with the cart's lines, the comment, the customer's agent, currency, business
    /// name and tax, and a copy of the customer's address p_rsocdir_cod as delivery address ("ENV"); then
    /// empties the cart. Returns the order's reference and number. A cart with no customer or no lines is refused.
    /// </summary>
    public static void CONFIRMA_CARRITO(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, int? p_ggclipr_cod, string p_comentario, string p_idioma, string p_rsocdir_cod, out string? p_ref_externa, out int? p_doc_srv)
    {
        var l_lineas = LineasCarrito(p_transaccion, p_empgrupo_cod, p_emp_cod, p_lado, p_ggclipr_cod, p_idioma).ToArray();
        if (p_ggclipr_cod is null || l_lineas.Length == 0)
            throw new InvalidOperationException("El carrito no tiene cliente o no tiene líneas");
        p_doc_srv = p_transaccion.NuevoNumero(p_lado, "PED", "PV");
        p_ref_externa = $"PV/{p_doc_srv}";
        var l_cabecera = new Fila
        {
            ["LADO"] = p_lado, ["DOCUM"] = "PED", ["DOCTIP"] = "PV", ["NUMERO"] = (decimal)p_doc_srv, ["N_REVISION"] = 0m,
            ["EMPGRUPO_COD"] = p_empgrupo_cod, ["EMP_COD"] = p_emp_cod, ["GGCLIPR_COD"] = (decimal?)p_ggclipr_cod, ["FECHA"] = DateTime.Today,
            ["COMENTARIO"] = p_comentario, ["HIST_SN"] = "N", ["FINALIZADO"] = "S",
            ["GGESTADO_COD"] = p_transaccion.Tabla("TIPOSDOC").Donde("EMPGRUPO_COD", p_empgrupo_cod).Donde("LADO", p_lado).Donde("DOCUM", "PED").Donde("COD", "PV").FirstOrDefault()?.Valor("GGESTADO_COD")
        };
        p_transaccion.Tabla("DOCCAB").Add(DelCliente(p_transaccion, l_cabecera, p_ggclipr_cod.Value));
        p_transaccion.DireccionDeCliente(l_cabecera, "ENV", p_rsocdir_cod);
        var l_n_lin = 0m;
        foreach (var l_linea in l_lineas)
            p_transaccion.Tabla("DOCLIN").Add(new Fila(l_cabecera.ConClaves())
            {
                ["N_LIN"] = ++l_n_lin, ["GAART_COD"] = l_linea["GAART_COD"], ["DESCRIP"] = l_linea["DESCRIP"], ["C_UNI1"] = l_linea["C_UNI1"],
                ["PR_PRECIO"] = l_linea["PR_PRECIO"], ["PJ_DTOMED"] = l_linea["PJ_DTOMED"], ["F_ENTRPREV"] = l_linea["F_ENTRPREV"], ["HIST_SN"] = "N"
            });
        BORRA_CARRITO(p_transaccion, p_empgrupo_cod, p_emp_cod, p_lado, p_ggclipr_cod, p_idioma);
    }

    private static IEnumerable<Fila> Gaart(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod)
        => p_transaccion.Tabla("GAART").Donde("EMPGRUPO_COD", p_empgrupo_cod).Donde("EMP_COD", p_emp_cod);

    /// <summary>
    /// The articles of the company as of the date: price less the customer's discount (GAARTDTO, else the
    /// article's DESCUENTO), stock CANTIDADDISPONIBLE (available from the date, or from F_DISPONIBLE when
    /// there is none), quantity sold in sales orders (of the customer, when given), first image of the
    /// type given, currency names.
    /// </summary>
    private static IEnumerable<Fila> Articulos(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, int? p_ggclipr_cod, string? p_tip_imagen, DateTime p_fecha, string? p_idioma)
    {
        var l_pedidos = p_transaccion.DelDocumento("DOCCAB", "V", "PED").Donde("EMPGRUPO_COD", p_empgrupo_cod).Donde("EMP_COD", p_emp_cod).Donde("GGCLIPR_COD", p_ggclipr_cod).ToArray();
        var l_vendidas = p_transaccion.Tabla("DOCLIN").Where(l => l_pedidos.Any(l.EsDe)).ToArray();
        foreach (var l_articulo in Gaart(p_transaccion, p_empgrupo_cod, p_emp_cod))
        {
            var l_cod = l_articulo.Lee<string>("GAART_COD");
            var l_precio = l_articulo.Lee<decimal?>("PR_PRECIO") ?? 0;
            var l_descuento = (p_ggclipr_cod is null ? null : p_transaccion.Tabla("GAARTDTO").Donde("GAART_COD", l_cod).Donde("GGCLIPR_COD", p_ggclipr_cod)
                .Select(d => d.Lee<decimal?>("DESCUENTO")).FirstOrDefault()) ?? l_articulo.Lee<decimal?>("DESCUENTO") ?? 0;
            var l_stock = l_articulo.Lee<decimal?>("CANTIDADDISPONIBLE") ?? 0;
            yield return new Fila(l_articulo)
            {
                ["DESCUENTO"] = l_descuento,
                ["PR_NETO"] = Math.Round(l_precio * (1 - l_descuento / 100), 2),
                ["DISPONIBILIDAD"] = l_stock > 0 ? "S" : "N",
                ["F_DISPONIBLE"] = l_stock > 0 ? p_fecha : l_articulo.Lee<DateTime?>("F_DISPONIBLE"),
                ["CANTIDADVENDIDA"] = l_vendidas.Donde("GAART_COD", l_cod).Sum(l => l.Lee<decimal?>("C_UNI1") ?? 0),
                ["IMAGEN"] = Imagenes(p_transaccion, l_cod, p_tip_imagen).Select(i => i["FICHERO"]).FirstOrDefault()
            }.ConMoneda(p_transaccion, l_articulo.Valor("MONEDAS_COD"), p_idioma);
        }
    }

    private static IEnumerable<Fila> Imagenes(IDbTransaction p_transaccion, string? p_gaart_cod, string? p_tipo)
        => p_transaccion.Tabla("GAARTIMG").Donde("GAART_COD", p_gaart_cod).Donde("TIPO", p_tipo).OrderBy(i => i.Lee<int?>("N_ORDEN"));

    private static IEnumerable<Fila> Relacionados(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, int? p_ggclipr_cod, string p_gaart_cod, string p_tipo, DateTime p_fecha, string p_idioma)
        => from l_relacion in p_transaccion.Tabla("GAARTREL").Donde("GAART_COD", p_gaart_cod).Donde("TIPO", p_tipo)
           join l_articulo in Articulos(p_transaccion, p_empgrupo_cod, p_emp_cod, p_ggclipr_cod, null, p_fecha, p_idioma)
               on l_relacion.Lee<string>("GAART_COD_REL") equals l_articulo.Lee<string>("GAART_COD")
           select l_articulo;

    private static IEnumerable<Fila> Clasificaciones(IDbTransaction p_transaccion)
        => p_transaccion.Tabla("CLASIF_VALORES").Donde("DOMINIO", "GA");

    private static string[] Ruta(string? p_lista) => (p_lista ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

    /// <summary>
    /// The articles whose CLASIFPROD1, 2 … equal the codes of the path ("*" or empty: all), narrowed by
    /// the filter of the catalogue options.
    /// </summary>
    private static IEnumerable<Fila> DelCatalogo(IEnumerable<Fila> p_articulos, string? p_lista, string? p_opciones_catalogo)
    {
        var l_ruta = p_lista == "*" ? [] : Ruta(p_lista);
        for (var l_nivel = 0; l_nivel < l_ruta.Length; l_nivel++)
            p_articulos = p_articulos.Donde($"CLASIFPROD{l_nivel + 1}", l_ruta[l_nivel]);
        return new OpcionesDeLlamada(p_opciones_catalogo).Aplica(p_articulos);
    }

    /// <summary>
    /// The cart rows of the customer; with no customer, only the rows that have none.
    /// </summary>
    private static IEnumerable<Fila> Carrito(IDbTransaction p_transaccion, string p_tabla, string p_empgrupo_cod, string p_emp_cod, string p_lado, int? p_ggclipr_cod)
        => p_transaccion.Tabla(p_tabla).Donde("EMPGRUPO_COD", p_empgrupo_cod).Donde("EMP_COD", p_emp_cod).Donde("LADO", p_lado).Where(f => f.Lee<int?>("GGCLIPR_COD") == p_ggclipr_cod);

    /// <summary>
    /// The cart's lines with their article's data, amount, net price and expected delivery (today when
    /// the stock covers the quantity, else the article's F_DISPONIBLE, when it has one).
    /// </summary>
    private static IEnumerable<Fila> LineasCarrito(IDbTransaction p_transaccion, string p_empgrupo_cod, string p_emp_cod, string p_lado, int? p_ggclipr_cod, string p_idioma)
        => from l_linea in Carrito(p_transaccion, "CARRLIN", p_empgrupo_cod, p_emp_cod, p_lado, p_ggclipr_cod).OrderBy(l => l.Lee<int?>("N_ITEM"))
           join l_articulo in Articulos(p_transaccion, p_empgrupo_cod, p_emp_cod, p_ggclipr_cod, null, DateTime.Today, p_idioma)
               on l_linea.Lee<string>("GAART_COD") equals l_articulo.Lee<string>("GAART_COD")
           select new Fila(l_linea)
           {
               ["GAART_DES"] = l_articulo["GAART_DES"], ["GAUNITIP_UNI1"] = l_articulo.Valor("GAUNITIP_UNI1"), ["GAUNITIP_UNI1_DES"] = l_articulo.Valor("GAUNITIP_UNI1_DES"),
               ["MONEDAS_COD"] = l_articulo.Valor("MONEDAS_COD"), ["MONEDAS_DES"] = l_articulo["MONEDAS_DES"], ["MONEDAS_ISO"] = l_articulo["MONEDAS_ISO"],
               ["IMPORTE"] = DocumentosEnMemoria.ImporteLinea(l_linea),
               ["PR_NETO"] = Math.Round((l_linea.Lee<decimal?>("PR_PRECIO") ?? 0) * (1 - (l_linea.Lee<decimal?>("PJ_DTOMED") ?? 0) / 100), 2),
               ["F_ENTRPREV"] = (l_articulo.Lee<decimal?>("CANTIDADDISPONIBLE") ?? 0) >= (l_linea.Lee<decimal?>("C_UNI1") ?? 0) ? DateTime.Today : l_articulo.Lee<DateTime?>("F_DISPONIBLE") ?? DateTime.Today
           };

    private static void BorraLineas(IDbTransaction p_transaccion, IEnumerable<Fila> p_lineas)
    {
        var l_borrar = p_lineas.ToHashSet();
        p_transaccion.Tabla("CARRLIN").RemoveAll(l_borrar.Contains);
    }
}
