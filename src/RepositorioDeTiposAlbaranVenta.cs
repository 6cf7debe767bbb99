/*
 * Lists the document types of a company group that the package function returns for the fixed
 * codes "V" and "ALB", mapping each row to a code and description pair. Filter, order and paging
 * are first turned into listing options by the shared helper and passed through unchanged.
 * Descriptions follow the request's culture name, and the call runs on the unit of work's current
 * transaction.
 */
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Idiomas.Modelos;
using System.Data;

using static Dalrazo.Api.Abstracciones.B2B.Repositorios.IRepositorioDeTiposAlbaranVenta;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios
{
    [Repositorio(typeof(IRepositorioDeTiposAlbaranVenta))]
    public class RepositorioDeTiposAlbaranVenta : IRepositorioDeTiposAlbaranVenta
    {
        private readonly IUnidadDeTrabajo unidadDeTrabajo;
        private readonly IdiomaDePeticion idioma;
        private IDbTransaction Transaccion { get => this.unidadDeTrabajo.Transaccion; }

        public RepositorioDeTiposAlbaranVenta(IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma)
        {
            this.unidadDeTrabajo = p_unidadDeTrabajo;
            this.idioma = p_idioma;
        }

        /// <summary>
        /// Null page and element counts are handed to OpcionesListado as they are; how they limit
        /// the list is decided there.
        /// </summary>
        public IEnumerable<TipoAlbaranVenta> DameLista(string p_empgrupo_cod, Filtros.Condicion p_condicion, Filtros.Ordenacion p_orden, int? p_pagina, int? p_elementos)
        {
            var opciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_orden, p_pagina, p_elementos);
            // ToArray copies the mapped rows into an array before returning, so callers never
            // enumerate the source again.
            return Bd.Cs_b2x_pkg.DAME_TIPOS_DOCUM(
                Transaccion,
                p_empgrupo_cod,
                "V",
                "ALB",
                this.idioma.CultureInfo.Name,
                opciones).Select(p => new TipoAlbaranVenta(p.COD, p.DESCRIP)).ToArray();
        }
    }
}
