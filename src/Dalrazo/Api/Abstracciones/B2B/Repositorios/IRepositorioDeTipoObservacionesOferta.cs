/*
 * Lists TipoObsrvacionOferta rows as Cod and Descrip, with filter, order, page and size.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeTipoObservacionesOferta
{
    public record TipoObsrvacionOferta(string? Cod, string? Descrip);

    IEnumerable<TipoObsrvacionOferta> DameLista(Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);
}
