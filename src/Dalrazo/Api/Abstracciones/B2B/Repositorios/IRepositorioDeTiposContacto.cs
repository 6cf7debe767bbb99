/*
 * Lists TipoContacto rows, each holding one nullable Contacto text, filtered and paged.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeTiposContacto
{
    public record TipoContacto(string? Contacto);

    IEnumerable<TipoContacto> DameLista(Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos);
}
