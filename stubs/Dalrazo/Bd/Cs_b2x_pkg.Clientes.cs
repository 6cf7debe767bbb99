using System.Data;
using System.Globalization;
using Dalrazo.Bd.Llamadas;

namespace Dalrazo.Bd;

/// <summary>
/// Stand-in for CS_B2X_PKG: customers and suppliers (GGCLIPR, LADO "V"/"C"), business names (RSOCIAL),
/// their payment conditions (RSOCCONDI), addresses (DIRECCIONES), contacts (CONTACTOS) and observations
/// (OBSCLIENTE), and a customer's figures summed over the document tables (DocumentosEnMemoria).
/// An address or contact of a customer or supplier carries its LADO and GGCLIPR_COD; one of a business
/// name ("RSOC") its RSOCIAL_COD only. A business name's main address is its RSOCDIR_COD.
/// </summary>
public static partial class Cs_b2x_pkg
{
    #region Clientes y proveedores

    /// <summary>
    /// The customers of the group and company that the user sees: a customer ("C") or supplier ("P")
    /// user only its own code, an agent ("S") only its customers, any other every one.
    /// </summary>
    public static IEnumerable<IDAME_LISTA_CLIENTES> DAME_LISTA_CLIENTES(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string? p_lado,
        string? p_user, string? p_tip_user, int? p_xxxx_cod, string? p_opciones)
        => p_transaccion.FichasDeClipr(p_empgrupo_cod, p_emp_cod, p_lado, p_tip_user, p_xxxx_cod, null).Resultado<IDAME_LISTA_CLIENTES>(p_opciones);

    public static IEnumerable<IDAME_LISTA_PROVEEDOR> DAME_LISTA_PROVEEDOR(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string? p_lado,
        string? p_tip_user, int? p_xxxx_cod, string? p_idioma, string? p_opciones)
        => p_transaccion.FichasDeClipr(p_empgrupo_cod, p_emp_cod, p_lado, p_tip_user, p_xxxx_cod, p_idioma).Resultado<IDAME_LISTA_PROVEEDOR>(p_opciones);

    /// <summary>
    /// Adds the customer with the next code of its side, of the agent given; the business name is added
    /// too when none has that code (with a main address named after it).
    /// </summary>
    public static void CREA_CLIENTE(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string? p_lado, string? p_ggclipr_nom,
        string? p_rsocial_cod, string? p_rsocial_nom, string? p_web, string? p_monedas_cod, string? p_idiomas_cod,
        int? p_gvagente_cod, string? p_idioma, out int? p_ggclipr_cod)
    {
        var l_clipr = p_transaccion.Tabla("GGCLIPR");
        p_ggclipr_cod = l_clipr.Donde("LADO", p_lado).Siguiente("GGCLIPR_COD");
        if (!p_transaccion.Tabla("RSOCIAL").Donde("RSOCIAL_COD", p_rsocial_cod ?? string.Empty).Any())
        {
            p_transaccion.Tabla("RSOCIAL").Add(new Fila
            {
                ["EMPGRUPO_COD"] = p_empgrupo_cod, ["EMP_COD"] = p_emp_cod, ["RSOCIAL_COD"] = p_rsocial_cod,
                ["RSOCIAL_NOM"] = p_rsocial_nom, ["WEB"] = p_web, ["RSOCDIR_COD"] = "1"
            });
            p_transaccion.Tabla("DIRECCIONES").Add(new Fila
            {
                ["EMPGRUPO_COD"] = p_empgrupo_cod, ["RSOCIAL_COD"] = p_rsocial_cod, ["RSOCDIR_COD"] = "1", ["RSOCDIR_NOM"] = p_rsocial_nom
            });
        }
        l_clipr.Add(new Fila
        {
            ["LADO"] = p_lado, ["GGCLIPR_COD"] = (decimal)p_ggclipr_cod, ["GGCLIPR_NOM"] = p_ggclipr_nom, ["EMPGRUPO_COD"] = p_empgrupo_cod,
            ["EMP_COD"] = p_emp_cod, ["RSOCIAL_COD"] = p_rsocial_cod, ["WEB"] = p_web, ["MONEDAS_COD"] = p_monedas_cod,
            ["IDIOMAS_COD"] = p_idiomas_cod, ["GVAGENTE_COD"] = (decimal?)p_gvagente_cod
        });
    }

    /// <summary>
    /// Each field whose flag is "S" takes its new value: name, web, currency, language and default
    /// condition on the customer; phones and e-mail on its business name; the address fields on the
    /// business name's main address; the condition fields on the (new) default condition.
    /// </summary>
    public static void MODIFICA_CLIENTE(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string? p_lado, int? p_ggclipr_cod, string? p_idioma,
        string? p_ggclipr_nom, string? p_ggclipr_nom_ant, string? p_ggclipr_nom_sn, string? p_web, string? p_web_ant, string? p_web_sn,
        string? p_monedas_cod, string? p_monedas_cod_ant, string? p_monedas_cod_sn, string? p_idiomas_cod, string? p_idiomas_cod_ant, string? p_idiomas_cod_sn,
        string? p_dir, string? p_dir_ant, string? p_dir_sn, string? p_poblac_cod, string? p_poblac_cod_ant, string? p_poblac_cod_sn,
        string? p_poblac_nom, string? p_poblac_nom_ant, string? p_poblac_nom_sn, string? p_cod_postal, string? p_cod_postal_ant, string? p_cod_postal_sn,
        string? p_provi_cod, string? p_provi_cod_ant, string? p_provi_cod_sn, string? p_paises_cod, string? p_paises_cod_ant, string? p_paises_cod_sn,
        string? p_telefonos, string? p_telefonos_ant, string? p_telefonos_sn, string? p_email, string? p_email_ant, string? p_email_sn,
        string? p_rsoccondi_def, string? p_rsoccondi_def_ant, string? p_rsoccondi_def_sn, string? p_descrip, string? p_descrip_ant, string? p_descrip_sn,
        string? p_fpago_cod, string? p_fpago_cod_ant, string? p_fpago_cod_sn, int? p_diapag1, int? p_diapag1_ant, string? p_diapag1_sn,
        int? p_diapag2, int? p_diapag2_ant, string? p_diapag2_sn, int? p_diapag3, int? p_diapag3_ant, string? p_diapag3_sn,
        int? p_diapag4, int? p_diapag4_ant, string? p_diapag4_sn, string? p_fin_mes_sn, string? p_fin_mes_sn_ant, string? p_fin_mes_sn_sn)
    {
        var l_clipr = p_transaccion.Clipr(p_empgrupo_cod, p_lado, p_ggclipr_cod).Donde("EMP_COD", p_emp_cod).FirstOrDefault();
        if (l_clipr is null)
            return;
        CambiaCli(l_clipr, ("GGCLIPR_NOM", p_ggclipr_nom, p_ggclipr_nom_sn), ("WEB", p_web, p_web_sn), ("MONEDAS_COD", p_monedas_cod, p_monedas_cod_sn),
            ("IDIOMAS_COD", p_idiomas_cod, p_idiomas_cod_sn), ("RSOCCONDI_DEF", p_rsoccondi_def, p_rsoccondi_def_sn));

        var l_rsocial = p_transaccion.Tabla("RSOCIAL").Donde("RSOCIAL_COD", l_clipr.Valor("RSOCIAL_COD") ?? string.Empty).FirstOrDefault();
        CambiaCli(l_rsocial, ("TELEFONOS", p_telefonos, p_telefonos_sn), ("E_MAIL", p_email, p_email_sn));

        var l_direccion = l_rsocial is null ? null : p_transaccion.DireccionPrincipal(l_rsocial);
        CambiaCli(l_direccion, ("DIR", p_dir, p_dir_sn), ("POBLAC_COD", p_poblac_cod, p_poblac_cod_sn), ("POBLAC_NOM", p_poblac_nom, p_poblac_nom_sn),
            ("COD_POSTAL", p_cod_postal, p_cod_postal_sn), ("PROVI_COD", p_provi_cod, p_provi_cod_sn), ("PAISES_COD", p_paises_cod, p_paises_cod_sn));

        var l_condicion = p_transaccion.Tabla("RSOCCONDI").Donde("RSOCIAL_COD", l_clipr.Valor("RSOCIAL_COD") ?? string.Empty)
            .Donde("COD", l_clipr.Valor("RSOCCONDI_DEF") ?? string.Empty).FirstOrDefault();
        CambiaCli(l_condicion, ("DESCRIP", p_descrip, p_descrip_sn), ("FPAGO_COD", p_fpago_cod, p_fpago_cod_sn), ("DIAPAG1", p_diapag1, p_diapag1_sn),
            ("DIAPAG2", p_diapag2, p_diapag2_sn), ("DIAPAG3", p_diapag3, p_diapag3_sn), ("DIAPAG4", p_diapag4, p_diapag4_sn),
            ("FIN_MES_SN", p_fin_mes_sn, p_fin_mes_sn_sn));
    }

    #endregion

    #region Razones sociales y condiciones

    public static IEnumerable<IDAME_LISTA_RSOCIAL> DAME_LISTA_RSOCIAL(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string? p_rsocial_cod, string? p_opciones)
        => p_transaccion.Tabla("RSOCIAL").Donde("EMPGRUPO_COD", p_empgrupo_cod).Donde("EMP_COD", p_emp_cod).Donde("RSOCIAL_COD", p_rsocial_cod)
            .Select(r => p_transaccion.FichaDeRsocial(r)).Resultado<IDAME_LISTA_RSOCIAL>(p_opciones);

    /// <summary>
    /// The payment conditions of the business name, with the payment method's description.
    /// </summary>
    public static IEnumerable<IDAME_CONDICION> DAME_CONDICION(IDbTransaction p_transaccion, string? p_rsocial_cod, string? p_idioma, string? p_opciones)
        => p_transaccion.Tabla("RSOCCONDI").Donde("RSOCIAL_COD", p_rsocial_cod ?? string.Empty)
            .Select(c => new Fila(c) { ["FPAGO_DES"] = p_transaccion.Tabla("FPAGO").DescripDe("COD", c.Valor("FPAGO_COD"), p_idioma) })
            .Resultado<IDAME_CONDICION>(p_opciones);

    #endregion

    #region Contactos y direcciones

    /// <summary>
    /// The contacts of a customer ("CLI") or supplier ("PRO") of the side, or of a business name ("RSOC").
    /// </summary>
    public static IEnumerable<IDAME_LISTA_CONTACTOS> DAME_LISTA_CONTACTOS(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_lado, int? p_ggclipr_cod,
        string? p_rsocial_cod, string? p_ambito, string? p_idioma, string? p_opciones)
        => p_transaccion.DeClipr("CONTACTOS", p_empgrupo_cod, p_lado, p_ggclipr_cod, p_rsocial_cod, p_ambito).Resultado<IDAME_LISTA_CONTACTOS>(p_opciones);

    public static void CREAR_CONTACTO(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_lado, int? p_ggclipr_cod, string? p_contactip_cod,
        string? p_nombre, string? p_telefono, string? p_email, string? p_idioma)
        => p_transaccion.Tabla("CONTACTOS").Add(new Fila
        {
            ["EMPGRUPO_COD"] = p_empgrupo_cod, ["LADO"] = p_lado, ["GGCLIPR_COD"] = (decimal?)p_ggclipr_cod, ["CONTACTIP_COD"] = p_contactip_cod,
            ["NOMBRE"] = p_nombre, ["TELEFONO"] = p_telefono, ["EMAIL"] = p_email
        });

    /// <summary>
    /// The contact of the type named p_nombre_ant (or p_nombre when that is null) takes the new value
    /// of each field whose flag is "S".
    /// </summary>
    public static void MODIFICAR_CONTACTO(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_lado, int? p_ggclipr_cod, string? p_idioma, string? p_contactip_cod,
        string? p_nombre, string? p_nombre_ant, string? p_nombre_sn, string? p_telefono, string? p_telefono_ant, string? p_telefono_sn,
        string? p_email, string? p_email_ant, string? p_email_sn)
    {
        var l_contacto = p_transaccion.ContactoDe(p_empgrupo_cod, p_lado, p_ggclipr_cod, p_contactip_cod, p_nombre_ant ?? p_nombre).FirstOrDefault();
        CambiaCli(l_contacto, ("NOMBRE", p_nombre, p_nombre_sn), ("TELEFONO", p_telefono, p_telefono_sn), ("EMAIL", p_email, p_email_sn));
    }

    public static void BORRAR_CONTACTO(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_lado, int? p_ggclipr_cod, string? p_contactip_cod, string? p_nombre, string? p_idioma)
    {
        var l_contactos = p_transaccion.ContactoDe(p_empgrupo_cod, p_lado, p_ggclipr_cod, p_contactip_cod, p_nombre).ToHashSet();
        p_transaccion.Tabla("CONTACTOS").RemoveAll(l_contactos.Contains);
    }

    /// <summary>
    /// The addresses of a customer ("CLI") or supplier ("PRO") of the side, or of a business name
    /// ("RSOC"), with province and country names.
    /// </summary>
    public static IEnumerable<IDAME_LISTA_DIRECCIONES> DAME_LISTA_DIRECCIONES(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_lado, int? p_ggclipr_cod,
        string? p_rsocial_cod, string? p_ambito, string? p_idioma, string? p_opciones)
        => p_transaccion.DeClipr("DIRECCIONES", p_empgrupo_cod, p_lado, p_ggclipr_cod, p_rsocial_cod, p_ambito)
            .Select(d => UneCli(new Fila(d), p_transaccion.NombresDeLugar(d))).Resultado<IDAME_LISTA_DIRECCIONES>(p_opciones);

    /// <summary>
    /// Adds the customer's address of the type, numbered after the customer's other addresses.
    /// </summary>
    public static void CREA_DIRCLI(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_idioma, string? p_lado, int? p_ggclipr_cod, string? p_tipo,
        string? p_rsocdir_nom, string? p_dir, string? p_poblac_cod, string? p_poblac_nom, string? p_cod_postal, string? p_provi_cod,
        string? p_paises_cod, string? p_telefono, string? p_email, string? p_telefax)
        => p_transaccion.Tabla("DIRECCIONES").Add(new Fila
        {
            ["EMPGRUPO_COD"] = p_empgrupo_cod, ["LADO"] = p_lado, ["GGCLIPR_COD"] = (decimal?)p_ggclipr_cod, ["TIPO"] = p_tipo,
            ["RSOCDIR_COD"] = p_transaccion.DeClipr("DIRECCIONES", p_empgrupo_cod, p_lado, p_ggclipr_cod, null, null).Siguiente("RSOCDIR_COD").ToString(CultureInfo.InvariantCulture),
            ["RSOCDIR_NOM"] = p_rsocdir_nom, ["DIR"] = p_dir, ["POBLAC_COD"] = p_poblac_cod, ["POBLAC_NOM"] = p_poblac_nom, ["COD_POSTAL"] = p_cod_postal,
            ["PROVI_COD"] = p_provi_cod, ["PAISES_COD"] = p_paises_cod, ["TELEFONO"] = p_telefono, ["EMAIL"] = p_email, ["TELEFAX"] = p_telefax
        });

    public static void MODIFICAR_DIRECCION(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_lado, int? p_ggclipr_cod, string? p_idioma, string? p_tipo,
        string? p_rsocdir_cod, string? p_rsocdir_cod_ant, string? p_rsocdir_cod_sn, string? p_dir, string? p_dir_ant, string? p_dir_sn,
        string? p_cod_postal, string? p_cod_postal_ant, string? p_cod_postal_sn, string? p_poblac_cod, string? p_poblac_cod_ant, string? p_poblac_cod_sn,
        string? p_poblac_nom, string? p_poblac_nom_ant, string? p_poblac_nom_sn, string? p_provi_cod, string? p_provi_cod_ant, string? p_provi_cod_sn,
        string? p_paises_cod, string? p_paises_cod_ant, string? p_paises_cod_sn, string? p_telefono, string? p_telefono_ant, string? p_telefono_sn,
        string? p_email, string? p_email_ant, string? p_email_sn, string? p_telefax, string? p_telefax_ant, string? p_telefax_sn)
    {
        var l_direccion = p_transaccion.DeClipr("DIRECCIONES", p_empgrupo_cod, p_lado, p_ggclipr_cod, null, null).Donde("TIPO", p_tipo ?? string.Empty).FirstOrDefault();
        CambiaCli(l_direccion, ("RSOCDIR_COD", p_rsocdir_cod, p_rsocdir_cod_sn), ("DIR", p_dir, p_dir_sn), ("COD_POSTAL", p_cod_postal, p_cod_postal_sn),
            ("POBLAC_COD", p_poblac_cod, p_poblac_cod_sn), ("POBLAC_NOM", p_poblac_nom, p_poblac_nom_sn), ("PROVI_COD", p_provi_cod, p_provi_cod_sn),
            ("PAISES_COD", p_paises_cod, p_paises_cod_sn), ("TELEFONO", p_telefono, p_telefono_sn), ("EMAIL", p_email, p_email_sn),
            ("TELEFAX", p_telefax, p_telefax_sn));
    }

    public static void BORRAR_DIRCLI(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_idioma, string? p_lado, int? p_ggclipr_cod, string? p_tipo)
    {
        var l_direcciones = p_transaccion.DeClipr("DIRECCIONES", p_empgrupo_cod, p_lado, p_ggclipr_cod, null, null).Donde("TIPO", p_tipo ?? string.Empty).ToHashSet();
        p_transaccion.Tabla("DIRECCIONES").RemoveAll(l_direcciones.Contains);
    }

    #endregion

    #region Observaciones

    /// <summary>
    /// The observations of a customer or supplier of the company, with the type's description.
    /// </summary>
    public static IEnumerable<IDAME_OBSCLIENTE> DAME_OBSCLIENTE(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string? p_lado, int? p_ggclipr_cod,
        string? p_idioma, string? p_opciones)
        => (p_transaccion.Clipr(p_empgrupo_cod, p_lado, p_ggclipr_cod).Donde("EMP_COD", p_emp_cod).Any()
                ? p_transaccion.Observaciones(p_empgrupo_cod, p_lado, p_ggclipr_cod)
                : [])
            .Select(o => new Fila(o) { ["DESCRIP"] = p_transaccion.Tabla("GGOBSTIP").Donde("LADO", p_lado).DescripDe("COD", o.Valor("GGOBSTIP_COD"), p_idioma) })
            .Resultado<IDAME_OBSCLIENTE>(p_opciones);

    /// <summary>
    /// With the flag "S" the observation of the type takes the new comment (added when the customer
    /// has none of that type).
    /// </summary>
    public static void MODIFICAR_OBSCLI(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_lado, int? p_ggclipr_cod, string? p_idioma, string? p_ggobstip_cod,
        string? p_comentario, string? p_comentario_ant, string? p_comentario_sn)
    {
        if (p_comentario_sn != "S")
            return;
        var l_observacion = p_transaccion.Observaciones(p_empgrupo_cod, p_lado, p_ggclipr_cod).Donde("GGOBSTIP_COD", p_ggobstip_cod ?? string.Empty).FirstOrDefault();
        if (l_observacion is null)
            p_transaccion.Tabla("OBSCLIENTE").Add(l_observacion = new Fila
            {
                ["EMPGRUPO_COD"] = p_empgrupo_cod, ["LADO"] = p_lado, ["GGCLIPR_COD"] = (decimal?)p_ggclipr_cod, ["GGOBSTIP_COD"] = p_ggobstip_cod
            });
        l_observacion["COMENTARIO"] = p_comentario;
    }

    #endregion

    #region Cifras

    /// <summary>
    /// One row for an indicator "N_&lt;DOCUM&gt;" (how many documents of that kind, e.g. N_PED) or
    /// "IMPORTE_&lt;DOCUM&gt;" (their total amount) of the customer or supplier in the company; none for
    /// any other indicator.
    /// </summary>
    public static IEnumerable<IDAME_INDICADOR> DAME_INDICADOR(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string? p_lado, int? p_ggclipr_cod,
        string? p_idioma, string? p_indicador)
    {
        var l_partes = (p_indicador ?? string.Empty).Split('_', 2);
        if (l_partes.Length < 2 || l_partes[0] is not ("N" or "IMPORTE"))
            return [];
        var l_documentos = p_transaccion.DocumentosDeClipr(p_empgrupo_cod, p_emp_cod, p_lado, p_ggclipr_cod, l_partes[1]).ToArray();
        var l_valor = l_partes[0] == "N"
            ? l_documentos.Length
            : l_documentos.Sum(c => p_transaccion.ConImportes(c).Lee<decimal?>("IMPORTE_TOTAL") ?? 0m);
        return new[] { new Fila { ["VALOR"] = l_valor } }.Resultado<IDAME_INDICADOR>(null);
    }

    /// <summary>
    /// Per article, what the customer took in the delivery notes dated between the dates (of the agent,
    /// when given): total quantity, the last delivery note, quantity and price, with the article's
    /// columns (stock, colour, classification …) and first image of the type p_formato_imagen (GAARTIMG);
    /// MES_MOV is 1 when that last one falls within p_mes_mov months before p_f_hoy, else 0.
    /// </summary>
    public static IEnumerable<IDAME_CONSUMOS> DAME_CONSUMOS(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string? p_lado, int? p_ggclipr_cod,
        int? p_gvagente_cod, DateTime? p_f_consumo_des, DateTime? p_f_consumo_has, string? p_formato_imagen,
        string? p_idioma, DateTime p_f_hoy, int p_mes_mov, string? p_opciones)
        => p_transaccion.LineasDeClipr(p_empgrupo_cod, p_emp_cod, p_lado, p_ggclipr_cod, "ALB", p_f_consumo_des, p_f_consumo_has)
            .Where(l => p_gvagente_cod is null || TablasEnMemoria.Igual(l.Cabecera.Valor("GVAGENTE_COD"), p_gvagente_cod))
            .GroupBy(l => l.Linea.Lee<string>("GAART_COD"))
            .Select(g =>
            {
                var l_ultima = g.OrderBy(l => l.Fecha).ThenBy(l => l.Cabecera.Lee<decimal?>("NUMERO")).Last();
                var l_articulo = p_transaccion.Tabla("GAART").Donde("EMPGRUPO_COD", p_empgrupo_cod).Donde("EMP_COD", p_emp_cod).Donde("GAART_COD", g.Key ?? string.Empty).FirstOrDefault();
                var l_stock = l_articulo?.Lee<decimal?>("CANTIDADDISPONIBLE") ?? 0m;
                var l_moneda = l_ultima.Cabecera.Valor("MONEDAS_COD");
                return UneCli(new Fila
                {
                    ["GAART_COD"] = g.Key,
                    ["GAART_DES"] = l_articulo?.Valor("GAART_DES") ?? l_ultima.Linea.Valor("DESCRIP"),
                    ["GAART_DES_DES"] = l_articulo?.Valor("GAARTDES_DES"),
                    ["CANTIDAD_TOTAL"] = g.Sum(l => l.Linea.Lee<decimal?>("C_UNI1") ?? 0m),
                    ["GGALBTIP_COD_ULT_CONSUMO"] = l_ultima.Cabecera.Valor("DOCTIP"),
                    ["N_ALBARAN_ULT_CONSUMO"] = l_ultima.Cabecera.Valor("NUMERO"),
                    ["F_ULT_CONSUMO"] = l_ultima.Fecha,
                    ["CANTIDAD_ULT_CONSUMO"] = l_ultima.Linea.Valor("C_UNI1"),
                    ["PR_PRECIO_ULT_CONSUMO"] = l_ultima.Linea.Valor("PR_PRECIO"),
                    ["DISPONIBILIDAD"] = l_stock > 0 ? "S" : "N",
                    ["F_DISPONIBLE"] = l_stock > 0 ? p_f_hoy : l_articulo?.Valor("F_DISPONIBLE"),
                    ["IMAGEN"] = p_transaccion.Tabla("GAARTIMG").Donde("GAART_COD", g.Key ?? string.Empty).Donde("TIPO", p_formato_imagen ?? string.Empty)
                        .OrderBy(i => i.Lee<decimal?>("N_ORDEN")).Select(i => i.Valor("FICHERO")).FirstOrDefault(),
                    ["MONEDAS_COD"] = l_moneda,
                    ["MONEDAS_DES"] = p_transaccion.Tabla("MONEDAS").DescripDe("COD", l_moneda, p_idioma),
                    ["MONEDAS_ISO"] = l_moneda,
                    ["MES_MOV"] = l_ultima.Fecha > p_f_hoy.AddMonths(-p_mes_mov) ? 1m : 0m
                }, l_articulo);
            })
            .Resultado<IDAME_CONSUMOS>(p_opciones);

    /// <summary>
    /// The quantity of the article in the customer's delivery notes of each of the p_numex months
    /// that end with p_fecha's month, oldest first.
    /// </summary>
    public static IEnumerable<IDAME_CONSUMO_MESES> DAME_CONSUMO_MESES(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string? p_lado, int? p_ggclipr_cod,
        string? p_gaart_cod, DateTime p_fecha, int p_numex)
    {
        var l_lineas = p_transaccion.LineasDeArticulo(p_empgrupo_cod, p_emp_cod, p_lado, p_ggclipr_cod, p_gaart_cod);
        return MesesCli(p_fecha, p_numex)
            .Select(m => new Fila { ["FECHA"] = m, ["CANTIDAD"] = l_lineas.Where(l => MesCli(l.Fecha) == m).Sum(l => l.Linea.Lee<decimal?>("C_UNI1") ?? 0m) })
            .Resultado<IDAME_CONSUMO_MESES>(null);
    }

    /// <summary>
    /// The article's quantity in the customer's delivery notes of p_fecha's month, its amount in all of
    /// them up to p_fecha, and the customer's currency.
    /// </summary>
    public static void DAME_CONSUMO_ANUAL(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string? p_lado, int? p_ggclipr_cod, string? p_gaart_cod,
        DateTime p_fecha, out decimal? p_cantidad_mes, out decimal? p_venta_historico, out string? p_moneda)
    {
        var l_lineas = p_transaccion.LineasDeArticulo(p_empgrupo_cod, p_emp_cod, p_lado, p_ggclipr_cod, p_gaart_cod).Where(l => l.Fecha <= p_fecha).ToArray();
        p_cantidad_mes = l_lineas.Where(l => MesCli(l.Fecha) == MesCli(p_fecha)).Sum(l => l.Linea.Lee<decimal?>("C_UNI1") ?? 0m);
        p_venta_historico = l_lineas.Sum(l => DocumentosEnMemoria.ImporteLinea(l.Linea));
        p_moneda = p_transaccion.Clipr(p_empgrupo_cod, p_lado, p_ggclipr_cod).Select(c => c.Lee<string>("MONEDAS_COD")).FirstOrDefault();
    }

    /// <summary>
    /// The total of the customer's invoices of each of the p_numex months that end with p_fecha's
    /// month, oldest first, in the customer's currency.
    /// </summary>
    public static IEnumerable<IDAME_FACTURAS_CONS> DAME_FACTURAS_CONS(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string? p_lado, int? p_ggclipr_cod,
        DateTime p_fecha, int p_numex)
    {
        var l_facturas = p_transaccion.DocumentosDeClipr(p_empgrupo_cod, p_emp_cod, p_lado, p_ggclipr_cod, "FAC").ToArray();
        var l_moneda = p_transaccion.Clipr(p_empgrupo_cod, p_lado, p_ggclipr_cod).Select(c => c.Valor("MONEDAS_COD")).FirstOrDefault();
        return MesesCli(p_fecha, p_numex)
            .Select(m => new Fila
            {
                ["FECHA"] = m,
                ["CANTIDAD"] = l_facturas.Where(f => MesCli(FechaDoc(f)) == m).Sum(f => p_transaccion.ConImportes(f).Lee<decimal?>("IMPORTE_TOTAL") ?? 0m),
                ["MONEDAS_ISO"] = l_moneda
            })
            .Resultado<IDAME_FACTURAS_CONS>(null);
    }

    #endregion

    #region Ayudas

    /// <summary>
    /// The customer or supplier rows of the group and side (and code, when given).
    /// </summary>
    internal static IEnumerable<Fila> Clipr(this IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_lado, int? p_ggclipr_cod)
        => p_transaccion.Tabla("GGCLIPR").Donde("EMPGRUPO_COD", p_empgrupo_cod ?? string.Empty).Donde("LADO", p_lado ?? string.Empty).Donde("GGCLIPR_COD", p_ggclipr_cod);

    /// <summary>
    /// Whether a user of the type and code sees the customer or supplier (see DAME_LISTA_CLIENTES).
    /// </summary>
    internal static bool VeCliente(Fila p_clipr, string? p_tip_user, object? p_xxx_cod) => p_tip_user switch
    {
        "C" or "P" => TablasEnMemoria.Igual(p_clipr.Valor("GGCLIPR_COD"), p_xxx_cod),
        "S" => TablasEnMemoria.Igual(p_clipr.Valor("GVAGENTE_COD"), p_xxx_cod),
        _ => true
    };

    private static IEnumerable<Fila> FichasDeClipr(this IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string? p_lado, string? p_tip_user,
        int? p_xxxx_cod, string? p_idioma)
        => p_transaccion.Clipr(p_empgrupo_cod, p_lado, null).Donde("EMP_COD", p_emp_cod).Where(c => VeCliente(c, p_tip_user, p_xxxx_cod))
            .Select(c => p_transaccion.FichaDeClipr(c, p_idioma)).ToArray();

    /// <summary>
    /// The customer or supplier with its descriptions, business name (and its main address), default
    /// condition and the date of its last document.
    /// </summary>
    private static Fila FichaDeClipr(this IDbTransaction p_transaccion, Fila p_clipr, string? p_idioma)
    {
        var l_grupo = p_clipr.Valor("EMPGRUPO_COD");
        var l_lado = p_clipr.Valor("LADO");
        var l_rsocial = p_transaccion.Tabla("RSOCIAL").Donde("RSOCIAL_COD", p_clipr.Valor("RSOCIAL_COD") ?? string.Empty).FirstOrDefault();
        var l_condicion = p_transaccion.Tabla("RSOCCONDI").Donde("RSOCIAL_COD", p_clipr.Valor("RSOCIAL_COD") ?? string.Empty)
            .Donde("COD", p_clipr.Valor("RSOCCONDI_DEF") ?? string.Empty).FirstOrDefault();
        var l_ficha = new Fila(p_clipr)
        {
            ["GGESTADO_DES"] = p_transaccion.Tabla("ESTADOS").Donde("LADO", l_lado).DescripDe("COD", p_clipr.Valor("GGESTADO_COD"), p_idioma),
            ["GGMENVIO_DES"] = p_transaccion.Tabla("GGMENVIO").DescripDe("COD", p_clipr.Valor("GGMENVIO_COD"), p_idioma),
            ["GVAGENTE_NOM"] = p_transaccion.Tabla("AGENTES").Donde("EMPGRUPO_COD", l_grupo).DescripDe("GVAGENTE_COD", p_clipr.Valor("GVAGENTE_COD"), null, "GVAGENTE_NOM"),
            ["GGCLIPR_FAC_NOM"] = p_transaccion.Clipr((string?)l_grupo, (string?)l_lado, null).DescripDe("GGCLIPR_COD", p_clipr.Valor("GGCLIPR_FAC"), null, "GGCLIPR_NOM"),
            ["CENTRAL_DES"] = p_transaccion.Clipr((string?)l_grupo, (string?)l_lado, null).DescripDe("GGCLIPR_COD", p_clipr.Valor("CENTRAL_COD"), null, "GGCLIPR_NOM"),
            ["MONEDAS_DES"] = p_transaccion.Tabla("MONEDAS").DescripDe("COD", p_clipr.Valor("MONEDAS_COD"), p_idioma),
            ["MONEDAS_TARIF_DES"] = p_transaccion.Tabla("MONEDAS").DescripDe("COD", p_clipr.Valor("MONEDAS_TARIF_COD"), p_idioma),
            ["MONEDAS_TARIF_ISO"] = p_clipr.Valor("MONEDAS_TARIF_COD"),
            ["IDIOMAS_DES"] = p_transaccion.Tabla("IDIOMAS").DescripDe("COD", p_clipr.Valor("IDIOMAS_COD"), p_idioma),
            ["EMP_MASTER"] = p_clipr.Valor("EMP_COD"),
            ["EMP_MASTER_DES"] = p_transaccion.Tabla("EMPRESAS").Donde("EMPGRUPO_COD", l_grupo).DescripDe("EMP_COD", p_clipr.Valor("EMP_COD"), null, "EMP_NOMBRE"),
            ["F_ULT_OPE"] = p_transaccion.DocumentosDeClipr((string?)l_grupo, null, (string?)l_lado, p_clipr.Lee<int?>("GGCLIPR_COD"), null)
                .Select(c => (DateTime?)FechaDoc(c)).Max()
        };
        if (l_condicion is not null)
            UneCli(l_ficha, new Fila(l_condicion) { ["FPAGO_DES"] = p_transaccion.Tabla("FPAGO").DescripDe("COD", l_condicion.Valor("FPAGO_COD"), p_idioma) });
        return l_rsocial is null ? l_ficha : UneCli(l_ficha, p_transaccion.FichaDeRsocial(l_rsocial));
    }

    /// <summary>
    /// The business name with its main address and that address's province and country names.
    /// </summary>
    private static Fila FichaDeRsocial(this IDbTransaction p_transaccion, Fila p_rsocial)
    {
        var l_direccion = p_transaccion.DireccionPrincipal(p_rsocial);
        var l_ficha = new Fila(p_rsocial);
        return l_direccion is null ? l_ficha : UneCli(UneCli(l_ficha, l_direccion), p_transaccion.NombresDeLugar(l_direccion));
    }

    private static Fila? DireccionPrincipal(this IDbTransaction p_transaccion, Fila p_rsocial)
        => p_transaccion.DeClipr("DIRECCIONES", null, null, null, p_rsocial.Lee<string>("RSOCIAL_COD"), "RSOC")
            .Donde("RSOCDIR_COD", p_rsocial.Valor("RSOCDIR_COD") ?? string.Empty).FirstOrDefault();

    private static Fila NombresDeLugar(this IDbTransaction p_transaccion, Fila p_direccion) => new()
    {
        ["PROVI_NOM"] = p_transaccion.Tabla("PROVI").Donde("PAISES_COD", p_direccion.Valor("PAISES_COD") ?? string.Empty)
            .DescripDe("PROVI_COD", p_direccion.Valor("PROVI_COD"), null, "PROVI_NOM"),
        ["PAISES_NOM"] = p_transaccion.Tabla("PAISES").DescripDe("PAISES_COD", p_direccion.Valor("PAISES_COD"), null, "PAISES_NOM")
    };

    /// <summary>
    /// The rows of a table of contacts or addresses: those of a business name for "RSOC", else those of
    /// the customer or supplier of the side.
    /// </summary>
    private static IEnumerable<Fila> DeClipr(this IDbTransaction p_transaccion, string p_tabla, string? p_empgrupo_cod, string? p_lado, int? p_ggclipr_cod,
        string? p_rsocial_cod, string? p_ambito)
    {
        var l_filas = p_transaccion.Tabla(p_tabla).Donde("EMPGRUPO_COD", p_empgrupo_cod);
        return p_ambito == "RSOC"
            ? l_filas.Donde("RSOCIAL_COD", p_rsocial_cod ?? string.Empty).Where(f => f.Valor("GGCLIPR_COD") is null)
            : l_filas.Donde("LADO", p_lado ?? string.Empty).Donde("GGCLIPR_COD", p_ggclipr_cod ?? 0);
    }

    internal static IEnumerable<Fila> ContactoDe(this IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_lado, int? p_ggclipr_cod, string? p_contactip_cod, string? p_nombre)
        => p_transaccion.DeClipr("CONTACTOS", p_empgrupo_cod, p_lado, p_ggclipr_cod, null, null)
            .Donde("CONTACTIP_COD", p_contactip_cod ?? string.Empty).Donde("NOMBRE", p_nombre ?? string.Empty);

    private static IEnumerable<Fila> Observaciones(this IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_lado, int? p_ggclipr_cod)
        => p_transaccion.Tabla("OBSCLIENTE").Donde("EMPGRUPO_COD", p_empgrupo_cod ?? string.Empty).Donde("LADO", p_lado ?? string.Empty).Donde("GGCLIPR_COD", p_ggclipr_cod ?? 0);

    /// <summary>
    /// The document headers of the customer or supplier in the group (and company and kind, when given).
    /// </summary>
    internal static IEnumerable<Fila> DocumentosDeClipr(this IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string? p_lado, int? p_ggclipr_cod, string? p_docum)
        => p_transaccion.DelDocumento("DOCCAB", p_lado ?? string.Empty, p_docum).Donde("EMPGRUPO_COD", p_empgrupo_cod ?? string.Empty).Donde("EMP_COD", p_emp_cod)
            .Donde("GGCLIPR_COD", p_ggclipr_cod ?? 0);

    private static IEnumerable<(Fila Cabecera, Fila Linea, DateTime Fecha)> LineasDeClipr(this IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod,
        string? p_lado, int? p_ggclipr_cod, string p_docum, DateTime? p_desde, DateTime? p_hasta)
        => from l_cabecera in p_transaccion.DocumentosDeClipr(p_empgrupo_cod, p_emp_cod, p_lado, p_ggclipr_cod, p_docum)
           let l_fecha = FechaDoc(l_cabecera)
           where (p_desde is null || l_fecha >= p_desde) && (p_hasta is null || l_fecha <= p_hasta)
           from l_linea in p_transaccion.Tabla("DOCLIN").Where(l => l.EsDe(l_cabecera))
           select (l_cabecera, l_linea, l_fecha);

    private static (Fila Cabecera, Fila Linea, DateTime Fecha)[] LineasDeArticulo(this IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string? p_lado,
        int? p_ggclipr_cod, string? p_gaart_cod)
        => p_transaccion.LineasDeClipr(p_empgrupo_cod, p_emp_cod, p_lado, p_ggclipr_cod, "ALB", null, null)
            .Where(l => TablasEnMemoria.Igual(l.Linea.Valor("GAART_COD"), p_gaart_cod)).ToArray();

    internal static DateTime FechaDoc(Fila p_cabecera) => p_cabecera.Lee<DateTime?>("FECHA") ?? DateTime.MinValue;

    private static DateTime MesCli(DateTime p_fecha) => new(p_fecha.Year, p_fecha.Month, 1);

    private static IEnumerable<DateTime> MesesCli(DateTime p_fecha, int p_numex)
        => Enumerable.Range(0, p_numex).Select(i => MesCli(p_fecha).AddMonths(i + 1 - p_numex));

    /// <summary>
    /// The description (DESCRIP_&lt;language&gt; when the row has it) of the row whose key column has the value.
    /// </summary>
    private static object? DescripDe(this IEnumerable<Fila> p_filas, string p_clave, object? p_valor, string? p_idioma, string p_columna = "DESCRIP")
        => p_valor is null ? null : p_filas.Where(f => TablasEnMemoria.Igual(f.Valor(p_clave), p_valor))
            .Select(f => f.Descripcion(p_idioma, p_columna)).FirstOrDefault();

    /// <summary>
    /// Adds the columns of the other row that the row does not have yet.
    /// </summary>
    private static Fila UneCli(Fila p_fila, Fila? p_otra)
    {
        if (p_otra is not null)
            foreach (var l_columna in p_otra)
                p_fila.TryAdd(l_columna.Key, l_columna.Value);
        return p_fila;
    }

    /// <summary>
    /// Sets each column whose flag is "S" to its new value.
    /// </summary>
    private static void CambiaCli(Fila? p_fila, params (string Columna, object? Valor, string? Sn)[] p_cambios)
    {
        foreach (var l_cambio in p_cambios)
            p_fila?.Cambia(l_cambio.Columna, l_cambio.Valor is int l_entero ? (decimal)l_entero : l_cambio.Valor, l_cambio.Sn);
    }

    #endregion
}
