/*
 * Lists the Cod and Descrip values under one p_ggclatip_cod, with filter, order and paging.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeValoresClasificacionCliente
{
    public record ValoresClasificacionCliente(string? Cod, string? Descrip);

    IEnumerable<ValoresClasificacionCliente> DameLista(string p_ggclatip_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);
}
