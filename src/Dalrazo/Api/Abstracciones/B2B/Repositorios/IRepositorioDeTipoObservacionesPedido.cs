/*
 * Lists TipoObsrvacionPedido rows as Cod and Descrip, with filter, order, page and size.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeTipoObservacionesPedido
{
    public record TipoObsrvacionPedido(string? Cod, string? Descrip);

    IEnumerable<TipoObsrvacionPedido> DameLista(Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);
}
