/*
 * Lists contact types from the package function for the request's culture, with filter, order and
 * paging turned into listing options by the shared helper. Only the CONTACTO column of each row is
 * kept and wrapped in a TipoContacto. The rows are copied into an array on the unit of work's
 * current transaction before returning.
 */
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Idiomas.Modelos;
using System.Data;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios
{
    [Repositorio(typeof(IRepositorioDeTiposContacto))]
    public class RepositorioDeTiposContacto : IRepositorioDeTiposContacto
    {
        readonly IUnidadDeTrabajo unidadDeTrabajo;
        readonly IdiomaDePeticion idioma;

        private IDbTransaction Transaccion { get => this.unidadDeTrabajo.Transaccion; }

        public RepositorioDeTiposContacto(IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma)
        {
            this.unidadDeTrabajo = p_unidadDeTrabajo;
            this.idioma = p_idioma;
        }
        public IEnumerable<IRepositorioDeTiposContacto.TipoContacto> DameLista(Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos)
        {
            var opciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_orden, p_pagina, p_elementos);
            // Unlike the other type lists, this function takes no fixed code, only the culture
            // name and the options.
            return Bd.Cs_b2x_pkg.DAME_LISTA_CONTACTIP(Transaccion, idioma.CultureInfo.Name, opciones).
                Select(p => new IRepositorioDeTiposContacto.TipoContacto(p.CONTACTO)).
                ToArray();
        }
    }
}
