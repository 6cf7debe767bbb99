/*
 * Lists TipoObservacionCliente rows as Cod and Descrip, with filter, order, page and size.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeTipoObservacionesCliente
{
    public record TipoObservacionCliente(string? Cod, string? Descrip);

    IEnumerable<TipoObservacionCliente> DameLista(Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos);
}
