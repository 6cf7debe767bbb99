/*
 * Lists warehouses as code and description for a group, with filter, order and optional paging.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeAlmacenes
{
    public record Almacen(string? Cod, string? Descrip);

    IEnumerable<Almacen> DameLista(string p_empgrup_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);
}
