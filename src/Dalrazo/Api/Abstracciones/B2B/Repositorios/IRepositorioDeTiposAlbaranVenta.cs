/*
 * Lists TipoAlbaranVenta rows of one company group as Cod and Descrip, filtered and paged.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeTiposAlbaranVenta
{
    public record TipoAlbaranVenta(string? Cod, string? Descrip);

    IEnumerable<TipoAlbaranVenta> DameLista(string p_empgrupo_cod, Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos);
}
