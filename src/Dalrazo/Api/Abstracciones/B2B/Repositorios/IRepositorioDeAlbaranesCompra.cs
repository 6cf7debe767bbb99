/*
 * Declares the purchase delivery-note reads as records nested in the interface. They are keyed
 * throughout by group, company, note type and note number, and two checks answer with an enum
 * rather than a record.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

/// <summary>
/// Purchase delivery notes: headers scoped to the request user, lines, addresses, footer and checks.
/// </summary>
public interface IRepositorioDeAlbaranesCompra
{
    /// <summary>
    /// Access asked of VerificaAlbaran and VerificaLinea: view only, or modify.
    /// </summary>
    public enum Permite { Ver, Modificar }

    /// <summary>
    /// Check outcome: success, not authorised, or the note or line does not exist.
    /// </summary>
    public enum VerificacionAlbaran { EJECUCION_CORRECTA, ERROR_SIN_AUTORIZACION, ERROR_NO_EXISTE }

    /// <summary>
    /// Header row; the amount fields are non-nullable decimals, while most codes and descriptions
    /// may be null.
    /// </summary>
    public record Albaran(string? Ggalbtip_cod, string? Ggalbtip_des, int N_albaran, int Ggclipr_cod, string? Ggclipr_nom, int? Gvagente_cod,
        string? Gvagente_nom, DateTime F_albaran, string? Ggestado_cod, string? Ggestado_des, string? Rsocial_cod, string? Rsocial_nom,
        string? Ggmenvio_cod, string? Ggmenvio_des, string? Portpag, string? Atte, string? Monedas_cod, string? Monedas_des,
        decimal Importe_lineas, decimal Importe_dto, decimal Importe_impu, decimal Importe_total, string? Hist_sn, string? Su_ref_alb,
        string? Clasifcli1, string? Clasifcli2, string? Clasifcli3, string? Comentario, decimal Importe_rec, string? Monedas_iso);

    /// <summary>
    /// Address row; every field, including Tipo, may be null.
    /// </summary>
    public record Direccion(string? Tipo, string? Rsocdir_cod, string? Rsocdir_nom, string? Dir, string? Cod_postal, string? Poblac_cod,
        string? Poblac_nom, string? Provi_cod, string? Provi_nom, string? Paises_cod, string? Paises_nom, string? Telefono, string? Email,
        string? Telefax);

    /// <summary>
    /// Line row; unlike the header, most text fields here are non-nullable strings, while Hist_sn
    /// and Monedas_iso may be null.
    /// </summary>
    public record Linea(int N_lin, string Gaart_cod, string Gaart_des, string Descrip, string Gaalmnom_cod, string Gaalmnom_des, decimal C_uni1,
        string Gaunitip_uni1, string Gaunitip_uni1_des, decimal Pr_precio, decimal Pj_dtomed, decimal Importe, string? Hist_sn, string Monedas_cod,
        string Monedas_des, string? Monedas_iso);

    /// <summary>
    /// One shape serves both DameListaDescuentos and DameListaRecargos: type, base, percentage and
    /// amount, with currency.
    /// </summary>
    public record DesRec(string? Ggdtotip_cod, string? Ggdtotip_des, decimal Base, decimal Pj_dto, decimal Importe, string? Monedas_cod,
        string? Monedas_des, string? Monedas_iso);

    /// <summary>
    /// The single-record reads return non-nullable records, so their signatures give no null for a
    /// missing note; the check enum carries ERROR_NO_EXISTE instead.
    /// </summary>
    Albaran DameFichaAlbaranes(string p_empgrupo_cod, string p_emp_cod, string p_ggalbtip_cod, int p_n_albaran);

    Direccion DameFichaDireccion(string p_empgrupo_cod, string p_emp_cod, string p_ggalbtip_cod, int p_n_albaran, string p_tipo);

    Linea DameFichaLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggalbtip_cod, int p_n_albaran, int p_n_lin);

    /// <summary>
    /// The header list is a plain sequence, and page and element count may both be null.
    /// </summary>
    IEnumerable<Albaran> DameListaAlbaranes(string p_empgrupo_cod, string p_emp_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    IEnumerable<DesRec> DameListaDescuentos(string p_empgrupo_cod, string p_emp_cod, string p_ggalbtip_cod, int p_n_albaran, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    IEnumerable<Direccion> DameListaDireccion(string p_empgrupo_cod, string p_emp_cod, string p_ggalbtip_cod, int p_n_albaran, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    IEnumerable<Linea> DameListaLineas(string p_empgrupo_cod, string p_emp_cod, string p_ggalbtip_cod, int p_n_albaran, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    IEnumerable<DesRec> DameListaRecargos(string p_empgrupo_cod, string p_emp_cod, string p_ggalbtip_cod, int p_n_albaran, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    VerificacionAlbaran VerificaAlbaran(string p_empgrupo_cod, string p_emp_cod, string p_ggalbtip_cod, int p_n_albaran, Permite p_permite);

    /// <summary>
    /// The line check adds the line number to the note key and takes the same Permite value as the
    /// note check.
    /// </summary>
    VerificacionAlbaran VerificaLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggalbtip_cod, int p_n_albaran, int p_n_linea, Permite p_permite);
}
