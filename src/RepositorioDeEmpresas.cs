/*
 * Lists and verifies companies through database routines on the unit of work's current
 * transaction. The general listing narrows results to the caller's company group when the request
 * user has profile "A". The commerce listing pairs every company with each accepted language that
 * has no region part. The two verification methods turn numeric routine codes into
 * VerificacionEmpresa values.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Dalrazo.Api.Abstracciones.B2B.Modelos;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Idiomas.Configuraciones;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios;

[Repositorio(typeof(IRepositorioDeEmpresas), ServiceLifetime.Scoped)]
public class RepositorioDeEmpresas : IRepositorioDeEmpresas
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly UsuarioDePeticion usuario;
    private readonly IRepositorioDeUsuarios repositorioUsuarios;
    private readonly OpcionesDeIdiomas opcionesIdiomas;
    private IDbTransaction Transaccion => this.unidadDeTrabajo.Transaccion;

    public RepositorioDeEmpresas(IUnidadDeTrabajo p_unidadDeTrabajo, UsuarioDePeticion p_usuario, IRepositorioDeUsuarios p_repositorioUsuarios, IOptions<OpcionesDeIdiomas> p_opcionesIdiomas)
    {
        this.unidadDeTrabajo = p_unidadDeTrabajo;
        this.usuario = p_usuario;
        this.repositorioUsuarios = p_repositorioUsuarios;
        this.opcionesIdiomas = p_opcionesIdiomas.Value;
    }

    public IEnumerable<IRepositorioDeEmpresas.Empresa> DameLista(string p_usrnom_cod, Dalrazo.Filtros.Condicion p_condicion, Dalrazo.Filtros.Ordenacion p_orden, int? p_pagina = null, int? p_elementos = null)
    {
        var v_opciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_orden, p_pagina, p_elementos);

        // For profile "A" the user is looked up by email and that user's Empgrupo_cod is passed as
        // the group argument; any other profile passes null. ToArray runs the mapping before the
        // method returns.
        return Dalrazo.Bd.Cs_b2x_pkg.DAME_EMPRESA(this.Transaccion, p_usrnom_cod, v_opciones, this.usuario.Perfil == "A" ? this.repositorioUsuarios.DameUsuario(usuario.Email.ToString()).Empgrupo_cod : null)
            .Select(p => new IRepositorioDeEmpresas.Empresa(p.EMPGRUPO_COD, p.EMPGRUPO_NOMBRE, p.EMP_COD, p.EMP_NOMBRE)).ToArray();
    }

    public IEnumerable<IRepositorioDeEmpresas.EmpresaIdioma> DameListaEmpresasCommerce()
    {
        // Null user, options and group are passed, and the language slot is left null, because
        // these records only carry the codes into the loop below.
        var v_empresas = Dalrazo.Bd.Cs_b2x_pkg.DAME_EMPRESA(this.Transaccion, null, null, null)
            .Select(p => new IRepositorioDeEmpresas.EmpresaIdioma(p.EMPGRUPO_COD, p.EMP_COD, null)).ToArray();

        // Keeps tags without a hyphen, so from "es", "es-ES" and "en" only "es" and "en" remain.
        var v_idiomas = this.opcionesIdiomas.Aceptados.Where(idioma => idioma.Split('-').Length == 1).ToList();

        var v_empresasIdiomas = new List<IRepositorioDeEmpresas.EmpresaIdioma>();

        // Output is grouped by language: two companies with languages "es" and "en" give four
        // records, both companies for "es" first, then both for "en".
        foreach (var v_idioma in v_idiomas)
        {
            v_empresasIdiomas.AddRange(v_empresas.Select(e => new IRepositorioDeEmpresas.EmpresaIdioma(e.Empgrupo_cod, e.Emp_cod, v_idioma)));
        }

        return v_empresasIdiomas;
    }
    public IRepositorioDeEmpresas.VerificacionEmpresa VerificaGrupoEmpresa(string p_empgrupo_cod)
    {
        var v_respuesta =  Dalrazo.Bd.Cs_b2x_verif_pkg.VERIF_GRUPO(this.Transaccion, p_empgrupo_cod, null);

        // Only 0 and 2 are mapped; any other return value, 1 included, throws
        // NotSupportedException.
        return v_respuesta switch
        {
            0 => IRepositorioDeEmpresas.VerificacionEmpresa.Correcta,
            2 => IRepositorioDeEmpresas.VerificacionEmpresa.ActivacionSync,
            _ => throw new System.NotSupportedException()
        };
    }

    public IRepositorioDeEmpresas.VerificacionEmpresa VerificaEmpresa(string p_empgrupo_cod, string p_emp_cod)
    {
        var v_respuesta = Dalrazo.Bd.Cs_b2x_verif_pkg.VERIF_EMPRESA(this.Transaccion, p_empgrupo_cod, p_emp_cod, null);

        // Same code mapping as VerificaGrupoEmpresa, checked for one company within a group.
        return v_respuesta switch
        {
            0 => IRepositorioDeEmpresas.VerificacionEmpresa.Correcta,
            2 => IRepositorioDeEmpresas.VerificacionEmpresa.ActivacionSync,
            _ => throw new System.NotSupportedException()
        };
    }
}
