/*
 * Declares lookups for Factura headers, their Linea rows and two DesRec lists, plus
 * VerificaFactura. Every per-invoice member is keyed by group code, company code, p_factutipo_cod
 * and p_n_factura. Every list member adds a Condicion, a nullable Ordenacion and a nullable page
 * and size. Lists come back as plain IEnumerable with no total count; the invoice list of
 * IRepositorioDeFacturasVenta returns ListadoPaginado instead.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

/// <summary>
/// Purchase invoices scoped to the request user: headers, lines, footer and the check.
/// </summary>
public interface IRepositorioDeFacturasCompra
{
    /// <summary>
    /// The caller picks one of these and passes it to VerificaFactura to name the action being
    /// checked.
    /// </summary>
    public enum Permite { EDITAR, BORRAR }

    /// <summary>
    /// One value allows the action and two refuse it, so callers can tell the two refusals apart.
    /// </summary>
    public enum VerificacionFactura { PERMITE_EDITAR_Y_BORRAR, NO_PERMITE_EDITAR_Y_BORRAR_PROVISIONAL, NO_PERMITE_EDITAR_Y_BORRAR_DOCUMENTO }

    public record Direccion(string? Rsocdir_cod, string? Rsocdir_nom, string? Dir, string? Cod_postal, string? Poblac_cod, string? Poblac_nom,
        string? Provi_cod, string? Provi_nom, string? Paises_cod, string? Paises_nom, string? Telefono, string? Email, string? Telefax);

    /// <summary>
    /// Amounts are non-nullable decimals except Importe_prox_vcto, which with F_prox_vcto forms the
    /// only optional pair, and Direccion is embedded as a non-nullable record.
    /// </summary>
    public record Factura(string? Factutipo_cod, string? Factutipo_des, int N_factura, int Ggclipr_cod, string? Ggclipr_nom, string? S_factura,
        DateTime F_factura, string? Rsocial_cod, string? Rsocial_nom, string? Monedas_cod, string? Monedas_des, decimal Importe_lineas,
        decimal Importe_dto, decimal Importe_impu, decimal Importe_total, decimal Importe_pdte, string? Hist_sn, string? Fpago_cod, string? Fpago_des,
        string? Tefect_cod, string? Tefect_des, string? Contabilizada, DateTime? F_prox_vcto, decimal? Importe_prox_vcto, Direccion Direccion,
        decimal Importe_rec, string? Monedas_iso);

    /// <summary>
    /// Lines carry Ggalbtip_cod and N_albaran alongside N_lin, and Pj_dtomed is the only nullable
    /// number.
    /// </summary>
    public record Linea(string? Ggalbtip_cod, int N_albaran, int N_lin, string? Gaart_cod, string? Gaart_des, string? Descrip, string? Gaalmnom_cod,
        string? Gaalmnom_des, decimal C_uni1, string? Gaunitip_uni1, string? Gaunitip_uni1_des, decimal Pr_precio, decimal? Pj_dtomed, decimal Importe,
        string? Monedas_cod, string? Monedas_des, string? Monedas_iso);

    /// <summary>
    /// DameListaDescuentosFacturas and DameListaRecargos both return this same shape.
    /// </summary>
    public record DesRec(string? Ggdtotip_cod, string? Ggdtotip_des, decimal Base, decimal Pj_dto, decimal Importe, string? Monedas_cod,
        string? Monedas_des, string? Monedas_iso);

    /// <summary>
    /// The return type is nullable, so callers must handle a missing header.
    /// </summary>
    Factura? DameFichaFactura(string p_empgrupo_cod, string p_emp_cod, string p_factutipo_cod, int p_n_factura);

    IEnumerable<Linea> DameLineasFacturas(string p_empgrupo_cod, string p_emp_cod, string p_factutipo_cod, int p_n_factura, Condicion p_filtros, Ordenacion? p_orden, int? p_pagina, int? p_elementos);

    IEnumerable<DesRec> DameListaDescuentosFacturas(string p_empgrupo_cod, string p_emp_cod, string p_factutipo_cod, int p_n_factura, Condicion p_filtros, Ordenacion? p_orden, int? p_pagina, int? p_elementos);

    IEnumerable<Factura> DameListaFacturas(string p_empgrupo_cod, string p_emp_cod, Condicion p_filtros, Ordenacion? p_orden, int? p_pagina, int? p_elementos);

    IEnumerable<DesRec> DameListaRecargos(string p_empgrupo_cod, string p_emp_cod, string p_factutipo_cod, int p_n_factura, Condicion p_filtros, Ordenacion? p_orden, int? p_pagina, int? p_elementos);

    /// <summary>
    /// Returns one of the three VerificacionFactura values for the action given in p_permite.
    /// </summary>
    VerificacionFactura VerificaFactura(string p_empgrupo_cod, string p_emp_cod, string p_factutipo_cod, int p_n_factura, Permite p_permite);
}
