/*
 * Returns the filtered, ordered and optionally paged states that DAME_ESTADOS gives for the fixed
 * "V" type and "OFER" group, as code and description pairs, on the unit of work's current
 * transaction.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Idiomas.Modelos;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios;

[Repositorio(typeof(IRepositorioDeEstadosOfertasVenta), ServiceLifetime.Scoped)]
public class RepositorioDeEstadosOfertasVenta : IRepositorioDeEstadosOfertasVenta
{
    readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IdiomaDePeticion idioma;

    public RepositorioDeEstadosOfertasVenta(IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma)
    {
        this.unidadDeTrabajo = p_unidadDeTrabajo;
        this.idioma = p_idioma;
    }

    private IDbTransaction Transaccion => this.unidadDeTrabajo.Transaccion;

    public IEnumerable<IRepositorioDeEstadosOfertasVenta.EstadosOfertasVentas> DameLista(Dalrazo.Filtros.Condicion p_condicion, Dalrazo.Filtros.Ordenacion p_orden, int? p_pagina = null, int? p_elementos = null)
    {
        // Condition, order, page and page size are combined into one options value; page and size
        // default to null.
        var v_opciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_orden, p_pagina, p_elementos);
        // Descriptions are requested in the request culture's language, and ToArray materializes
        // the rows before returning.
        return Dalrazo.Bd.Cs_b2x_pkg.DAME_ESTADOS(transaccion: this.Transaccion, p_tipo: "V", p_grupo: "OFER", p_idioma: idioma.CultureInfo.Name, p_opciones: v_opciones)
            .Select(p => new IRepositorioDeEstadosOfertasVenta.EstadosOfertasVentas(p.COD, p.DESCRIP)).ToArray();
    }
}
