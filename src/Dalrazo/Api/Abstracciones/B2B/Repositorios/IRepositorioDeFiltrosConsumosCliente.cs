/*
 * Declares DameLista for Filtro definitions and DameValores for the Valor rows of one p_campo,
 * both scoped by group and company.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeFiltrosConsumosCliente
{
    /// <summary>
    /// The property names keep the p_ prefix, unlike the Filtro records of most other filter
    /// repositories here.
    /// </summary>
    public record Filtro(string? p_campo, string? p_gaclatip_cod, string? p_descrip, string? p_codlibre_sn, string? p_num_sn, int? p_n_digitos, int? p_n_decim, string? p_gaclatip_pad, string? p_gaclasif_cod, string? p_descrip_art);

    public record Valor(string? p_cod, string? p_descrip, string? p_padre);

    IEnumerable<Filtro> DameLista(string p_empgrupo_cod, string p_emp_cod);

    IEnumerable<Valor> DameValores(string p_empgrupo_cod, string p_emp_cod, string p_campo, Condicion p_filtros, int? p_pagina, int? p_elementos);
}
