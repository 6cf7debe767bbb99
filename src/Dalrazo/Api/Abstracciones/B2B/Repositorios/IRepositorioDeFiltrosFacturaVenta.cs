/*
 * Declares DameLista for Filtro definitions, plus DameTipos and DameValores returning Valor rows,
 * all scoped by group and company.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeFiltrosFacturaVenta
{
    /// <summary>
    /// The property names carry the p_ prefix that most other records here leave out.
    /// </summary>
    public record Filtro(string? p_campo, string? p_gxclatip_cod, string? p_descrip, string? p_codlibre_sn, string? p_num_sn, int? p_n_digitos, int? p_n_decim, string? p_gxclatip_pad, string? p_gxclasif_cod, string? p_descrip_xxx);

    public record Valor(string? p_cod, string? p_descrip, string? p_padre);

    IEnumerable<Filtro> DameLista(string p_empgrupo_cod, string p_emp_cod);

    IEnumerable<Valor> DameTipos(string p_empgrupo_cod, string p_emp_cod, Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    /// <summary>
    /// Unlike DameTipos, it takes no Ordenacion, only p_campo, filters and optional paging.
    /// </summary>
    IEnumerable<Valor> DameValores(string p_empgrupo_cod, string p_emp_cod, string p_campo, Condicion p_filtros, int? p_pagina, int? p_elementos);
}
