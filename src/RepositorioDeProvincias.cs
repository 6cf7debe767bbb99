/*
 * Lists Provincia records for one country through the DAME_LISTA_PROVI database call. The call
 * runs inside the unit of work's current transaction, with filter, ordering and paging merged into
 * one options value. Each row's country and province code and name are copied into a Provincia.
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
    [Repositorio(typeof(IRepositorioDeProvincias), ServiceLifetime.Scoped)]
    public class RepositorioDeProvincias : IRepositorioDeProvincias
    {
        private readonly IUnidadDeTrabajo unidadDeTrabajo;

        /// <summary>
        /// Read on each access, so the query runs in the transaction current at call time, not one
        /// captured at construction.
        /// </summary>
        private IDbTransaction Transaccion => unidadDeTrabajo.Transaccion;

        public RepositorioDeProvincias(IUnidadDeTrabajo p_unidadDeTrabajo)
        {
            unidadDeTrabajo = p_unidadDeTrabajo;
        }

        public IEnumerable<IRepositorioDeProvincias.Provincia> DameLista(string p_paises_cod, Condicion? p_condicion, Ordenacion? p_orden, int? p_pagina, int? p_elementos)
        {
            var opciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_orden, p_pagina, p_elementos);

            // Unlike the Poblacion list, the country code here is not nullable. ToArray completes
            // the array before the method returns.
            return DAME_LISTA_PROVI(Transaccion, p_paises_cod, opciones)
                .Select(p => new IRepositorioDeProvincias.Provincia(p.PAISES_COD, p.PAISES_NOM, p.PROVI_COD, p.PROVI_NOM))
                .ToArray();
        }
    }
}
