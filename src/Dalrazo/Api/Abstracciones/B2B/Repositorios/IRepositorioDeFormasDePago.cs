/*
 * Declares one filtered list with an optional order and paging, returning code and description
 * pairs with no group or company scope.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeFormasDePago
{
    public record FormaDePago(string? Cod, string? Descrip);

    IEnumerable<FormaDePago> DameLista(Condicion p_filtros, Ordenacion? p_orden, int? p_pagina, int? p_elementos);
}
