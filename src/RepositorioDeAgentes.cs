/*
 * Reads the agents for a company-group code and a user with one database call and turns each
 * returned record into an Agente. Filtering, ordering and paging arrive as separate arguments.
 * LlamadasDalrazo.OpcionesListado packs them into one value for that call, which runs on the
 * transaction of the injected unit of work.
 */
using System.Data;
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Filtros;
using static Dalrazo.Bd.Cs_b2x_pkg;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Bd.Servicios;
using static Dalrazo.Api.Abstracciones.B2B.Repositorios.IRepositorioDeAgentes;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios;

[Repositorio(typeof(IRepositorioDeAgentes), ServiceLifetime.Scoped)]
public class RepositorioDeAgentes : IRepositorioDeAgentes
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    /// <summary>
    /// This is read on every access, so each query runs on whatever transaction the unit of work
    /// holds at that moment, not on one captured at construction.
    /// </summary>
    private IDbTransaction Transaccion => unidadDeTrabajo.Transaccion;

    public RepositorioDeAgentes(IUnidadDeTrabajo p_unidadDeTrabajo)
    {
        unidadDeTrabajo = p_unidadDeTrabajo;
    }

    public IEnumerable<Agente> DameListaAgente
    (
        string p_empgrupo_cod,
        string p_usuario,
        Condicion p_filtros,
        Ordenacion p_orden,
        int? p_pagina,
        int? p_elementos
    )
    {
       var condiciones = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);
       // COD is forced non-null, so a record without COD throws here instead of giving an Agente.
       // ToArray runs the mapping at once and returns a finished array.
       return DAME_LISTA_AGENTES(Transaccion, p_empgrupo_cod, p_usuario, condiciones)
                .Select(p_registro => new Agente
                (
                    p_registro.COD!.Value,
                    p_registro.NOMBRE
                ))
                .ToArray();
    }
}
