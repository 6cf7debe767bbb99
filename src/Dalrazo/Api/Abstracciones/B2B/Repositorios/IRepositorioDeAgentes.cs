/*
 * Lists agents as code and name for a group and user, filtered, ordered and optionally paged.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeAgentes
{
    public record Agente(int Cod, string? Nombre);

    IEnumerable<Agente> DameListaAgente(string p_empgrupo_cod, string p_usuario, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);
}
