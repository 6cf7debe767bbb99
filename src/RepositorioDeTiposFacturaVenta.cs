/*
 * Lists document types of a company group from the same package function as the delivery-note
 * repository, but with the fixed codes "V" and "FAC". Rows become code and description pairs in
 * the request's culture. Filter, order and paging are turned into listing options by the shared
 * helper, and the call runs on the unit of work's current transaction.
 */
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Idiomas.Modelos;
using System.Data;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios
{
    [Repositorio(typeof(IRepositorioDeTiposFacturaVenta))]
    public class RepositorioDeTiposFacturaVenta : IRepositorioDeTiposFacturaVenta
    {
        readonly IUnidadDeTrabajo unidadDeTrabajo;
        readonly IdiomaDePeticion idioma;
        private IDbTransaction Transaccion { get => this.unidadDeTrabajo.Transaccion; }

        public RepositorioDeTiposFacturaVenta(IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma)
        {
            this.unidadDeTrabajo = p_unidadDeTrabajo;
            this.idioma = p_idioma;
        }

        public IEnumerable<IRepositorioDeTiposFacturaVenta.TipoFacturaVenta> DameLista(string p_empgrupo_cod, Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos)
        {
            var opciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_orden, p_pagina, p_elementos);
            // Only the second fixed code differs from the delivery-note list; the group code comes
            // from the caller.
            return Bd.Cs_b2x_pkg.DAME_TIPOS_DOCUM(
                Transaccion,
                p_empgrupo_cod,
                "V",
                "FAC",
                this.idioma.CultureInfo.Name,
                opciones).Select(p => new IRepositorioDeTiposFacturaVenta.TipoFacturaVenta(p.COD, p.DESCRIP)).ToArray();
        }
    }
}
