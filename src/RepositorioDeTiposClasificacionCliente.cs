/*
 * Lists classification types from the same package function the article repository uses, but with
 * the fixed code "V", mapping each row to a TipoClasificacionCliente. Filter, order and paging are
 * turned into listing options by the shared helper, and descriptions come in the request's culture
 * on the unit of work's current transaction.
 */
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Idiomas.Modelos;
using System.Data;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios
{
    [Repositorio(typeof(IRepositorioDeTiposClasificacionCliente))]
    public class RepositorioDeTiposClasificacionCliente : IRepositorioDeTiposClasificacionCliente
    {
        readonly IUnidadDeTrabajo unidadDeTrabajo;
        readonly IdiomaDePeticion idioma;
        private IDbTransaction Transaccion { get => this.unidadDeTrabajo.Transaccion; }

        public RepositorioDeTiposClasificacionCliente(IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma)
        {
            this.unidadDeTrabajo = p_unidadDeTrabajo;
            this.idioma = p_idioma;
        }

        public IEnumerable<IRepositorioDeTiposClasificacionCliente.TipoClasificacionCliente> DameLista(Condicion p_condicion, Ordenacion p_ordenacion, int? p_pagina, int? p_elementos)
        {
            var opciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_ordenacion, p_pagina, p_elementos);
            // As with the article variant, a null N_DIGITOS makes .Value throw and aborts the
            // whole list.
            return Bd.Cs_b2x_pkg.DAME_GXCLATIP(Transaccion, "V", idioma.CultureInfo.Name, opciones).
                Select(p => new IRepositorioDeTiposClasificacionCliente.TipoClasificacionCliente(p.COD, p.DESCRIP, p.CODLIBRE_SN, p.NUM_SN, p.N_DIGITOS!.Value, p.N_DECIM, p.GXCLATIP_PAD)).
                ToArray();
        }

    }
}
