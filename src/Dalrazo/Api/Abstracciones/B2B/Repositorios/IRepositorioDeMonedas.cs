/*
 * Declares one filtered, ordered, optionally paged list of Moneda code and description pairs.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeMonedas
{
    public record Moneda(string? Cod, string? Descrip);

    IEnumerable<Moneda> DameLista(Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);
}
