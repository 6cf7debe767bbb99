/*
 * Lists Almacen records for a company group through DAME_ALMACENES on the unit of work's
 * transaction. It passes the request culture name and the caller's filter, order and paging, and
 * keeps only the code and description of each row.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Bd;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Idiomas.Modelos;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios
{
    /// <summary>
    /// Registered for IRepositorioDeAlmacenes with a scoped lifetime. It takes no request user, so
    /// DAME_ALMACENES receives no user codes.
    /// </summary>
    [Repositorio(typeof(IRepositorioDeAlmacenes), ServiceLifetime.Scoped)]
    public class RepositorioDeAlmacenes : IRepositorioDeAlmacenes
    {
        private readonly IUnidadDeTrabajo unidadDeTrabajo;
        private readonly IdiomaDePeticion idioma;
        /// <summary>
        /// Read on each call, so the query uses the unit of work's current transaction.
        /// </summary>
        private System.Data.IDbTransaction Transaccion => this.unidadDeTrabajo.Transaccion;
        public RepositorioDeAlmacenes( IUnidadDeTrabajo p_unidadDeTrabajo
                                     , IdiomaDePeticion p_idioma
                                     )
        {
            this.unidadDeTrabajo = p_unidadDeTrabajo;
            this.idioma = p_idioma;
        }
        public IEnumerable<IRepositorioDeAlmacenes.Almacen> DameLista( string p_empgrup_cod
                                                                     , Condicion p_filtros
                                                                     , Ordenacion p_orden
                                                                     , int? p_pagina
                                                                     , int? p_elementos
                                                                     )
        {
            var LL_opciones = LlamadasDalrazo.OpcionesListado( p_filtros
                                                           , p_orden
                                                           , p_pagina
                                                           , p_elementos
                                                           );
            var LL_listado = Cs_b2x_pkg.DAME_ALMACENES( Transaccion: this.Transaccion
                                                      , p_empgrup_cod: p_empgrup_cod
                                                      , p_idiom: this.idioma.CultureInfo.Name
                                                      , p_opciones: LL_opciones
                                                      );
            // ToArray runs the query and the mapping before returning, so the caller gets a filled
            // array and a failing row surfaces inside this method, not later during enumeration.
            var LL_lista = LL_listado.Select( p => new IRepositorioDeAlmacenes.Almacen( Cod: p.COD
                                                                                      , Descrip: p.DESCRIP
                                                                                      )
                                            ).ToArray();

            return LL_lista;
        }
    }

}
