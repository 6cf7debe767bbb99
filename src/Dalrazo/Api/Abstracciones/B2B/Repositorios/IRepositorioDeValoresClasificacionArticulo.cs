/*
 * Lists the Cod and Descrip values under one p_gaclatip_cod, with filter, order and paging.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeValoresClasificacionArticulo
{
    public record ValoresClasificacionArticulo(string? Cod, string? Descrip);

    IEnumerable<ValoresClasificacionArticulo> DameLista(string p_gaclatip_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);
}
