/*
 * Declares one filtered, ordered and optionally paged list of code and description pairs, with no
 * group or company codes.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeEstadosOfertasVenta
{
    public record EstadosOfertasVentas(string? Cod, string? Descrip);

    IEnumerable<EstadosOfertasVentas> DameLista(Condicion p_condicion, Ordenacion p_orden, int? p_pagina = null, int? p_elementos = null);
}
