/*
 * Lists classification types from the package function with the fixed code "A", descriptions in
 * the request's culture, and filter, order and paging turned into listing options by the shared
 * helper. Each row becomes a TipoClasificacionArticulo carrying code, description, the two flags,
 * digit and decimal counts, and parent type. The client classification repository calls the same
 * function and differs only in its code.
 */
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Bd.Llamadas.Funcion;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Idiomas.Modelos;
using System.Data;
using static Dalrazo.Api.Abstracciones.B2B.Repositorios.IRepositorioDeTiposClasificacionArticulo;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios
{
    [Repositorio(typeof(IRepositorioDeTiposClasificacionArticulo))]
    public class RepositorioDeTiposClasificacionArticulo : IRepositorioDeTiposClasificacionArticulo
    {
        readonly IUnidadDeTrabajo unidadDeTrabajo;
        readonly IdiomaDePeticion idioma;
        private IDbTransaction Transaccion { get => this.unidadDeTrabajo.Transaccion; }

        public RepositorioDeTiposClasificacionArticulo(IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma)
        {
            this.unidadDeTrabajo = p_unidadDeTrabajo;
            this.idioma = p_idioma;
        }

        public IEnumerable<TipoClasificacionArticulo> DameLista(Condicion p_condicion, Ordenacion p_ordenacion, int? p_pagina, int? p_elementos)
        {
            var opciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_ordenacion, p_pagina, p_elementos);
            // The ! only silences the nullability warning: a row whose N_DIGITOS is null makes
            // .Value throw InvalidOperationException and the whole list fails.
            return Bd.Cs_b2x_pkg.DAME_GXCLATIP(Transaccion, "A", idioma.CultureInfo.Name, opciones).
                Select(p => new TipoClasificacionArticulo(p.COD, p.DESCRIP, p.CODLIBRE_SN, p.NUM_SN, p.N_DIGITOS!.Value, p.N_DECIM, p.GXCLATIP_PAD)).
                ToArray();
        }
    }
}
