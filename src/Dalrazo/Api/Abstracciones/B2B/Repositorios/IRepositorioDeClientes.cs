/*
 * Declares customer reads and writes, covering the customer record with its payment conditions,
 * contacts, addresses and observations. It also covers consumption and sales figures, an untyped
 * indicator, and checks that return VerificacionCliente. Updates take JSON Patch operations, while
 * creations take positional strings. Contacts and addresses are keyed by group and customer only,
 * without the company code.
 */
using Dalrazo.Filtros;
using Dalrazo.Jsons.Modelos;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeClientes
{
    /// <summary>
    /// Payment conditions nested inside Cliente, with up to four payment days, each nullable.
    /// </summary>
    public record Rsoccondi(string? Descrip, string? Fpago_cod, string? Fpago_des, int? Diapag1, int? Diapag2, int? Diapag3, int? Diapag4, string? Fin_mes_sn);

    /// <summary>
    /// Only the code is non-nullable among the plain fields; the nested Rsoccondi record is
    /// declared non-nullable too, while Rsoccondi_def is a separate nullable string.
    /// </summary>
    public record Cliente(int Ggclipr_cod, string? Ggclipr_nom, string? Rsocial_cod, string? Rsocial_nom, string? Nombre_registro,
                          string? Ggestado_cod, string? Ggestado_des, string? Web, DateTime? F_ult_ope, string? Ggmenvio_cod, string? Ggmenvio_des,
                          int? Gvagente_cod, string? Gvagente_nom, int? Ggclipr_fac, string? Ggclipr_fac_nom, string? Monedas_cod, string? Monedas_des,
                          string? Monedas_tarif_cod, string? Monedas_tarif_des, string? Monedas_tarif_iso, string? Idiomas_cod, string? Idiomas_des,
                          int? Central_cod, string? Central_des, string? Emp_master, string? Emp_master_des, string? Rsocdir_cod, string? Rsocdir_nom,
                          string? Dir, string? Cod_postal, string? Poblac_cod, string? Poblac_nom, string? Provi_cod, string? Provi_nom,
                          string? Paises_cod, string? Paises_nom, string? Telefonos, string? E_mail, string? Telefax, string? Rsoccondi_def,
                          Rsoccondi Rsoccondi);

    /// <summary>
    /// A contact is identified by type code and name together, so DameContacto and its update and
    /// delete calls take both.
    /// </summary>
    public record Contacto(string? Contactip_cod, string? Nombre, string? Telefono, string? Email);

    public record Direccion(string? Tipo, string? Rsocdir_cod, string? Rsocdir_nom, string? Dir, string? Cod_postal, string? Poblac_cod,
                            string? Poblac_nom, string? Provi_cod, string? Provi_nom, string? Paises_cod, string? Paises_nom,
                            string? Telefono, string? Email, string? Telefax);

    /// <summary>
    /// Observation row for one observation type, read per company and updated per customer.
    /// </summary>
    public record Observacion(string? Ggobstip_cod, string? Descrip, string? Comentario);

    /// <summary>
    /// Consumption row; CANT, ULT_ALBARAN, ULT_F_CONSUMO, ULT_CANT, ULT_PRECIO and MES_MOV are
    /// non-nullable, while the availability fields are nullable.
    /// </summary>
    public record Consumo(string? CCO_CTA_COD, string? CCO_CTA_NOM, string? CCO_CTA_NOM1, decimal CANT, string? ULT_GGALBTIP_COD, int ULT_ALBARAN,
                          DateTime ULT_F_CONSUMO, decimal ULT_CANT, decimal ULT_PRECIO, decimal? DISPONIBLE, string? DISPONIBLE_COD,
                          DateTime? DISPONIBLE_F, string? IMG_B2X, string? COLOR, string? COLOR_RGB, string? TALLA, string? CLASIFPROD1,
                          string? CLASIFPROD2, string? CLASIFPROD3, string? CLASIFPROD4, string? CLASIFPROD5, string? GGDIVISA_MONEDA_COD,
                          string? GGDIVISA_MONEDA_DES, string? GGDIVISA_MONEDA_ISO, int MES_MOV);

    /// <summary>
    /// One dated quantity with its currency, returned in arrays by DameVentasMeses and
    /// DameFacturacionMeses.
    /// </summary>
    public record VentaMeses(DateTime FECHA, decimal CANTIDAD, string? MONEDA);

    public record VentaArticulo(decimal CANTIDAD_MES_ACTUAL, decimal VENTA_HISTORICO, string? MONEDA);

    /// <summary>
    /// Outcome shared by all four checks; NoVisible_cliMaster is a third case besides Correcto and
    /// NoExiste.
    /// </summary>
    public enum VerificacionCliente
    {
        Correcto,
        NoExiste,
        NoVisible_cliMaster
    }

    /// <summary>
    /// Reads one customer for a user: the user, user type and an optional code go with the group,
    /// company and customer code.
    /// </summary>
    Cliente DameCliente(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, string p_user, string p_tip_user, int? p_xxxx_cod);

    /// <summary>
    /// Paged list taking the same user arguments; here, as in most reads of this interface, the
    /// order may be null.
    /// </summary>
    ListadoPaginado<Cliente> DameLista(string p_empgrupo_cod, string p_emp_cod, string p_user, string p_tip_user, int? p_xxxx_cod,
                                       Condicion p_condicion, Ordenacion? p_ordenacion, int? p_pagina, int? p_elementos);

    /// <summary>
    /// Creation returns an int and takes every field as a non-nullable string.
    /// </summary>
    int Crea(string p_empgrupo_cod, string p_emp_cod, string p_ggclipr_nom, string p_rsocial_cod, string p_rsocial_nom,
             string p_web, string p_monedas_cod, string p_idiomas_cod);

    /// <summary>
    /// Updates take JsonPatchOperacion arrays, as do the contact, address and observation updates.
    /// </summary>
    void Actualiza(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, JsonPatchOperacion[] p_valores);

    void Borra(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod);

    Contacto DameContacto(string p_empgrupo_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre);

    void CreaContacto(string p_empgrupo_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre, string p_telefono, string p_email);

    void ActualizaContacto(string p_empgrupo_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre, JsonPatchOperacion[] p_valores);

    void BorraContacto(string p_empgrupo_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre);

    /// <summary>
    /// Addresses are keyed by a type string per customer, and DameDireccion returns a non-nullable
    /// record.
    /// </summary>
    Direccion DameDireccion(string p_empgrupo_cod, int p_ggclipr_cod, string p_tipo);

    void ActualizaDireccion(string p_empgrupo_cod, int p_ggclipr_cod, string p_tipo, JsonPatchOperacion[] p_valores);

    IEnumerable<Direccion> DameListaDireccion(string p_empgrupo_cod, int p_ggclipr_cod, Condicion p_condicion, Ordenacion? p_orden, int? p_pagina, int? p_elementos);

    IEnumerable<Contacto> DameListaContactos(string p_empgrupo_cod, int p_ggclipr_cod, Condicion p_filtros, Ordenacion? p_orden, int? p_pagina, int? p_elementos);

    IEnumerable<Observacion> DameListaObservaciones(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, Condicion p_filtros,
                                                    Ordenacion? p_orden, int? p_pagina, int? p_elementos);

    void ActualizaObservacion(string p_empgrupo_cod, int p_ggclipr_cod, string p_ggobstip_cod, JsonPatchOperacion[] p_valores);

    Observacion DameObservacion(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, string p_ggobstip_cod);

    /// <summary>
    /// Returns object?, so callers must cast the result; which indicator is read depends on
    /// p_indicador.
    /// </summary>
    object? DameIndicador(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, string p_indicador);

    /// <summary>
    /// Takes the address fields positionally, all as strings; no address code, province name or
    /// country name is passed.
    /// </summary>
    void CreaDireccion(string p_empgrupo_cod, int p_ggclipr_cod, string p_tipo, string p_rsocdir_nom, string p_dir, string p_cod_postal,
                       string p_poblac_cod, string p_poblac_nom, string p_provi_cod, string p_paises_cod, string p_telefono, string p_email, string p_telefax);

    void BorraDireccion(string p_empgrupo_cod, int p_ggclipr_cod, string p_tipo);

    VerificacionCliente VerificaCliente(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod);

    /// <summary>
    /// Unlike VerificaCliente, this check takes no company code.
    /// </summary>
    VerificacionCliente VerificaClienteCompleto(string p_empgrupo_cod, int p_ggclipr_cod);

    /// <summary>
    /// Adds a type string to the customer check.
    /// </summary>
    VerificacionCliente VerificaClienteDoc(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, string p_tipo);

    /// <summary>
    /// Consumption list between two optional dates, with an image format; besides DameLista, it is
    /// the only read here that returns ListadoPaginado.
    /// </summary>
    ListadoPaginado<Consumo> DameListaConsumo(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, DateTime? p_f_consumo_des, DateTime? p_f_consumo_has,
                                              string p_formatoImagen, Condicion p_filtros, Ordenacion? p_orden, int? p_pagina, int? p_elementos);

    /// <summary>
    /// Takes the same arguments as the list, with an article code in place of filter, order and
    /// paging.
    /// </summary>
    Consumo DameFichaConsumo(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, DateTime? p_f_consumo_des, DateTime? p_f_consumo_has,
                             string p_formatoImagen, string p_gaart_cod);

    VerificacionCliente VerificaContacto(string p_empgrupo_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre);

    /// <summary>
    /// Monthly series for one customer and article for a date; DameFacturacionMeses returns the
    /// same shape without an article.
    /// </summary>
    VentaMeses[] DameVentasMeses(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, string p_gaart_cod, DateTime p_fecha);

    /// <summary>
    /// Returns a single record rather than an array, for one customer and article.
    /// </summary>
    VentaArticulo DameVentaArticulo(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, string p_gaart_cod, DateTime p_fecha);

    VentaMeses[] DameFacturacionMeses(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, DateTime p_fecha);
}
