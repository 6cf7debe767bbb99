/*
 * Lists UsuariosDalrazo rows as Cod and Nombre, with filter, order, page and size.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeUsuariosDalrazo
{
    public record UsuariosDalrazo(string? Cod, string? Nombre);

    IEnumerable<UsuariosDalrazo> DameListaUsuariosDalrazo(Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);
}
