/*
 * Declares one filtered, ordered, optionally paged list of Idioma code and description pairs.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeIdiomas
{
    public record Idioma(string? Cod, string? Descrip);

    IEnumerable<Idioma> DameLista(Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);
}
