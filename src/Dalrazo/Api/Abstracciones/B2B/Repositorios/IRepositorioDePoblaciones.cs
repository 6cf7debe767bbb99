/*
 * Declares a listing of Poblacion rows with Paises, Provi and Poblac codes and names and a
 * Cod_postal, narrowed by two nullable codes.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDePoblaciones
{
    public record Poblacion(string? Paises_cod, string? Paises_nom, string? Provi_cod, string? Provi_nom, string? Poblac_cod, string? Poblac_nom, string? Cod_postal);

    IEnumerable<Poblacion> DameLista(string? p_paises_cod, string? p_provi_cod, Condicion? p_condicion, Ordenacion? p_ordenacion, int? p_pagina, int? p_elementos);
}
