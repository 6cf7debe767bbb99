/*
 * Lists discount types from the package function with the fixed code "V", descriptions in the
 * request's culture, mapping each row to a code and description pair. Filter, order and paging are
 * turned into listing options by the shared helper. The call runs on the unit of work's current
 * transaction, and the result is copied into an array before returning.
 */
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Idiomas.Modelos;
using System.Data;
using static Dalrazo.Api.Abstracciones.B2B.Repositorios.IRepositorioDeTiposDescuentosVenta;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios
{
    [Repositorio(typeof(IRepositorioDeTiposDescuentosVenta))]
    public class RepositorioDeTiposDescuentosVenta : IRepositorioDeTiposDescuentosVenta
    {
        readonly IUnidadDeTrabajo unidadDeTrabajo;
        readonly IdiomaDePeticion idioma;
        private IDbTransaction Transaccion { get => this.unidadDeTrabajo.Transaccion; }
        public IEnumerable<TiposDescuentoVenta> DameLista(Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos)
        {
            var opciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_orden, p_pagina, p_elementos);
            // The transaction is read through the unit of work at call time, so the constructor's
            // fields must already be set; the constructor below does that.
            return Bd.Cs_b2x_pkg.DAME_GGDTOTIPL(Transaccion, "V", idioma.CultureInfo.Name, opciones).
                Select(p => new TiposDescuentoVenta(p.COD, p.DESCRIP)).
                ToArray();
        }

        public RepositorioDeTiposDescuentosVenta(IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma)
        {
            this.unidadDeTrabajo = p_unidadDeTrabajo;
            this.idioma = p_idioma;
        }
    }
}
