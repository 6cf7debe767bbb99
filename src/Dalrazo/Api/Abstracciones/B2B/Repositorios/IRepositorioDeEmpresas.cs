/*
 * Declares a filtered, ordered and optionally paged list of Empresa rows keyed by p_usrnom_cod, an
 * argument-free list of EmpresaIdioma rows, and checks at group and at group-plus-company level.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeEmpresas
{
    public record Empresa(string? Empgrupo_cod, string? Empgrupo_nombre, string? Emp_cod, string? Emp_nombre);

    public record EmpresaIdioma(string? Empgrupo_cod, string? Emp_cod, string? Idioma);

    /// <summary>
    /// Has only two values, so a caller's switch needs just these two cases.
    /// </summary>
    public enum VerificacionEmpresa
    {
        Correcta,
        ActivacionSync
    }

    IEnumerable<Empresa> DameLista(string p_usrnom_cod, Condicion p_condicion, Ordenacion p_orden, int? p_pagina = null, int? p_elementos = null);

    IEnumerable<EmpresaIdioma> DameListaEmpresasCommerce();

    VerificacionEmpresa VerificaGrupoEmpresa(string p_empgrupo_cod);

    VerificacionEmpresa VerificaEmpresa(string p_empgrupo_cod, string p_emp_cod);
}
