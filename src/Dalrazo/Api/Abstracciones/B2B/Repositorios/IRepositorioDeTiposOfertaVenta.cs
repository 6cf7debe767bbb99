/*
 * Lists TipoOfertaVenta rows of a company group, each with a Ggestado code and description, and
 * reads one by p_ggofetip_cod.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeTiposOfertaVenta
{
    public record TipoOfertaVenta(string? Cod, string? Descrip, string? Ggestado_cod, string? Ggestado_desc);

    IEnumerable<TipoOfertaVenta> DameLista(string p_empgrupo_cod, Condicion p_condicion, Ordenacion p_ordenacion, int? p_pagina, int? p_elementos);

    TipoOfertaVenta DameFicha(string p_empgrupo_cod, string p_ggofetip_cod);
}
