/*
 * Lists Poblacion records for a country and province through the DAME_LISTA_POBLAC database call,
 * inside the current transaction of the injected unit of work. Filter, ordering and paging are
 * merged into one options value before the call. Each row becomes an immutable Poblacion.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static Dalrazo.Bd.Cs_b2x_pkg;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios
{
    [Repositorio(typeof(IRepositorioDePoblaciones), ServiceLifetime.Scoped)]
    public class RepositorioDePoblaciones : IRepositorioDePoblaciones
    {
        private readonly IUnidadDeTrabajo unidadDeTrabajo;

        /// <summary>
        /// Read on every access rather than stored, so a query uses whichever transaction the unit
        /// of work holds at the moment it runs.
        /// </summary>
        private IDbTransaction Transaccion => unidadDeTrabajo.Transaccion;

        public RepositorioDePoblaciones(IUnidadDeTrabajo p_unidadDeTrabajo)
        {
            unidadDeTrabajo = p_unidadDeTrabajo;
        }

        public IEnumerable<IRepositorioDePoblaciones.Poblacion> DameLista(string? p_paises_cod, string? p_provi_cod, Condicion? p_condicion, Ordenacion? p_ordenacion, int? p_pagina, int? p_elementos)
        {
            var opciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_ordenacion, p_pagina, p_elementos);

            // Either code may be null, as its nullable type allows. ToArray builds the full array
            // before returning.
            return DAME_LISTA_POBLAC(Transaccion, p_paises_cod, p_provi_cod, opciones)
                .Select(p => new IRepositorioDePoblaciones.Poblacion(p.PAISES_COD, p.PAISES_NOM, p.PROVI_COD, p.PROVI_NOM, p.POBLAC_COD, p.POBLAC_NOM, p.COD_POSTAL))
                .ToArray();
        }
    }
}
