/*
 * Lists observation types from the package function with the fixed code "A" and a null second
 * argument, descriptions in the request's culture. Filter, order and paging are turned into
 * listing options by the shared helper, and each row becomes a TipoObservacionArticulo holding
 * code and description. The call runs on the unit of work's current transaction.
 */
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Idiomas.Modelos;
using System.Data;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios
{
    [Repositorio(typeof(IRepositorioDeTipoObservacionesArticulo))]
    public class RepositorioDeTiposObservacionArticulo : IRepositorioDeTipoObservacionesArticulo
    {
        readonly IUnidadDeTrabajo unidadDeTrabajo;
        readonly IdiomaDePeticion idioma;

        private IDbTransaction Transaccion { get => this.unidadDeTrabajo.Transaccion; }

        public RepositorioDeTiposObservacionArticulo(IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma)
        {
            this.unidadDeTrabajo = p_unidadDeTrabajo;
            this.idioma = p_idioma;
        }
        public IEnumerable<IRepositorioDeTipoObservacionesArticulo.TipoObservacionArticulo> DameLista(Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos)
        {
            var opciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_orden, p_pagina, p_elementos);
            // The null second argument leaves that filter to the package function; ToArray copies
            // the mapped rows into an array before returning.
            return Bd.Cs_b2x_pkg.DAME_GGOBSTIP(
                Transaccion,
                "A",
                null,
                this.idioma.CultureInfo.Name,
                opciones).Select(p => new IRepositorioDeTipoObservacionesArticulo.TipoObservacionArticulo(p.COD, p.DESCRIP)).ToArray();
        }
    }
}
