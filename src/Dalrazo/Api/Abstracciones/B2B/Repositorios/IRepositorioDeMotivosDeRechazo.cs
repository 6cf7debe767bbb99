/*
 * Declares one list of code and description pairs where every parameter, including the filter and
 * the order, is nullable.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeMotivosDeRechazo
{
    public record MotivoDeRechazo(string? Cod, string? Descrip);

    IEnumerable<MotivoDeRechazo> DameLista(string? p_empgrupo_cod, string? p_emp_cod, Condicion? p_filtros, Ordenacion? p_orden, int? p_pagina, int? p_elementos);
}
