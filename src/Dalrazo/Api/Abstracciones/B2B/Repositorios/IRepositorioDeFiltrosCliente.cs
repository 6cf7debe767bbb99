/*
 * Declares DameLista for Filtro definitions of a group and company and DameValores for the
 * ValorDeFiltro rows of one p_campo.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeFiltrosCliente
{
    public record Filtro(string? Campo, string? Ggclatip_cod, string? Descrip, string? Codlibre_sn, string? Num_sn, int? N_digitos, int? N_decim, string? Ggclatip_pad, string? Ggclasif_cod, string? Descrip_cli);

    public record ValorDeFiltro(string? Cod, string? Descrip, string? Padre);

    IEnumerable<Filtro> DameLista(string p_empgrupo_cod, string p_emp_cod);

    /// <summary>
    /// There is no Ordenacion parameter, only a Condicion and optional paging.
    /// </summary>
    IEnumerable<ValorDeFiltro> DameValores(string p_empgrupo_cod, string p_emp_cod, string p_campo, Condicion p_filtros, int? p_pagina, int? p_elementos);
}
