/*
 * Lists status types from the package function with the fixed code "V" and a null second argument,
 * descriptions in the request's culture. Filter, order and paging are turned into listing options
 * by the shared helper, and each row becomes a code and description pair. The call runs on the
 * unit of work's current transaction.
 */
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Idiomas.Modelos;
using System.Data;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios
{
    [Repositorio(typeof(IRepositorioDeTiposEstadoCliente))]
    public class RepositorioDeTiposEstadoCliente : IRepositorioDeTiposEstadoCliente
    {
        readonly IUnidadDeTrabajo unidadDeTrabajo;
        readonly IdiomaDePeticion idioma;

        private IDbTransaction Transaccion { get => this.unidadDeTrabajo.Transaccion; }

        public RepositorioDeTiposEstadoCliente(IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma)
        {
            this.unidadDeTrabajo = p_unidadDeTrabajo;
            this.idioma = p_idioma;
        }
        public IEnumerable<IRepositorioDeTiposEstadoCliente.TipoEstadoCliente> DameLista(Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos)
        {
            var opciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_orden, p_pagina, p_elementos);
            // The second argument is passed as null, leaving that filter to the package function's
            // own handling.
            return Bd.Cs_b2x_pkg.DAME_ESTADOS(
                Transaccion,
                "V",
                null,
                this.idioma.CultureInfo.Name,
                opciones).Select(p => new IRepositorioDeTiposEstadoCliente.TipoEstadoCliente(p.COD, p.DESCRIP)).ToArray();
        }
    }
}
