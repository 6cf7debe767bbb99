/*
 * Declares a filtered, ordered, optionally paged list of Pais rows, and a list of Poblacion rows
 * narrowed by p_paises_cod and p_provi_cod.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDePaises
{
    public record Pais(string? Paises_cod, string? Paises_nom);

    public record Poblacion(string? Poblac_cod, string? Poblac_nom, string? Cod_postal);

    IEnumerable<Pais> DameLista(Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    IEnumerable<Poblacion> DameListaDePoblaciones(string p_paises_cod, string p_provi_cod, Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos);
}
