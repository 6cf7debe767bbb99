/*
 * Serves the B2B catalog from the database: classification lists, article lists and the filter
 * values for a catalog field, all read through functions of `Dalrazo.Bd.Cs_b2x_pkg`. Each query
 * runs on the transaction of the scoped unit of work and passes the request culture's name, so the
 * descriptions come back in the caller's language. Filters, ordering and paging are first turned
 * into an options string by `LlamadasDalrazo.OpcionesListado`. The rows are then mapped to model
 * objects and copied into an array before returning. The methods without "Nivel" delegate to their
 * "Nivel" counterparts, passing "*" as the classification list.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Api.Abstracciones.B2B.Modelos;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Idiomas.Modelos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static Dalrazo.Api.Abstracciones.B2B.Repositorios.IRepositorioDeCatalogo;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios
{
	//-----------------------------------------------------------------------------
	// IRepositorioDeCatalogo
	//-----------------------------------------------------------------------------
	[Repositorio(typeof(IRepositorioDeCatalogo), ServiceLifetime.Scoped)]
	public class RepositorioDeCatalogo : IRepositorioDeCatalogo
	{
		private readonly IUnidadDeTrabajo unidadDeTrabajo;
		private readonly IdiomaDePeticion idioma;
		private readonly UsuarioDePeticion usuario;

		/// <summary>
		/// Read on every call rather than captured in the constructor, so each query joins whatever
		/// transaction the unit of work holds at that moment.
		/// </summary>
		private IDbTransaction Transaccion => unidadDeTrabajo.Transaccion;
		public RepositorioDeCatalogo(IdiomaDePeticion p_idioma, UsuarioDePeticion p_usuario, IUnidadDeTrabajo p_unidadDeTrabajo)
		{
			idioma = p_idioma;
			usuario = p_usuario;
			unidadDeTrabajo = p_unidadDeTrabajo;
		}

		//DameListaClasificaciones
		public IEnumerable<Clasificacion> DameListaClasificaciones(string p_empgrupo_cod, string p_emp_cod, Condicion p_filtros, Ordenacion p_orden, Nullable<Int32> p_pagina, Nullable<Int32> p_elementos)
		{
			// The "*" list code stands in for a caller-chosen classification list, so this returns
			// the same data as the level method with no list restriction from the caller.
			return DameListaClasificacionesNivel(p_empgrupo_cod, p_emp_cod, "*", p_filtros, p_orden, p_pagina, p_elementos);
		}

		public IEnumerable<Articulo> DameListaCatalogo(string p_empgrupo_cod, string p_emp_cod
			, Nullable<Int32> p_ggclipr_cod, Nullable<Int32> p_gvagente_cod, string p_tip_imagen
			, Condicion p_condicion, Ordenacion p_orden, Nullable<Int32> p_pagina, Nullable<Int32> p_elementos)
		{
			// Passes "*" as the classification list and null as the catalog filters, so only the
			// general condition, order and paging shape the result.
			return DameListaCatalogoNivel(p_empgrupo_cod, p_emp_cod, p_ggclipr_cod, p_gvagente_cod, p_tip_imagen, "*", null, p_condicion, p_orden, p_pagina, p_elementos);
		}
		public IEnumerable<Clasificacion> DameListaClasificacionesNivel(string p_empgrupo_cod, string p_emp_cod, string p_lista_gaclasif_cod, Condicion p_filtros, Ordenacion p_orden, Nullable<Int32> p_pagina, Nullable<Int32> p_elementos)
		{
			String opcionesListado = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);

			// `ToArray` runs the query and maps every row before returning, while the transaction
			// is still in use, instead of leaving a lazy sequence for the caller.
			return Dalrazo.Bd.Cs_b2x_pkg.DAME_CLASIFART(Transaccion
				, p_empgrupo_cod
				, p_emp_cod
				, p_lista_gaclasif_cod
				, idioma.CultureInfo.Name
				, opcionesListado
				).Select(p => new Clasificacion( p.COD, p.DESCRIP, p.IMAGEN)).ToArray();

		}

		public IEnumerable<Articulo> DameListaCatalogoNivel(string p_empgrupo_cod, string p_emp_cod
			, Nullable<Int32> p_ggclipr_cod, Nullable<Int32> p_gvagente_cod, string p_tip_imagen
			, string p_lista_gaclasif
			, Condicion p_filtrosCatalogo, Condicion p_condicion, Ordenacion p_orden, Nullable<Int32> p_pagina, Nullable<Int32> p_elementos)
		{
			// `DateTime.Today` carries no time part, so every call on the same day with the same
			// filters sends identical arguments along with this fixed value.
			Decimal k_cache = 1;
			String opcionesListado = LlamadasDalrazo.OpcionesListado(p_condicion, p_orden, p_pagina, p_elementos);
			// Built from the catalog filters alone, with no order or paging, and sent separately
			// from the general listing options.
			String opciones_catalogo = LlamadasDalrazo.OpcionesListado(p_filtrosCatalogo);

			return Dalrazo.Bd.Cs_b2x_pkg.DAME_LISTA_CATALOGO(Transaccion
				, p_empgrupo_cod, p_emp_cod, idioma.CultureInfo.Name
				, p_ggclipr_cod, p_gvagente_cod, p_tip_imagen
				, DateTime.Today, k_cache	//Para cachear.
				, p_lista_gaclasif, opciones_catalogo, opcionesListado
				).Select(p => new Articulo(p.GAART_COD, p.GAART_DES, p.GAARTDES_DES, p.GAARTDES_ENRIQ, p.PR_PRECIO, p.DESCUENTO, p.CANTIDADDISPONIBLE, p.DISPONIBILIDAD, p.CANTIDADVENDIDA, p.F_DISPONIBLE, p.CLASIFPROD1, p.CLASIFPROD2, p.CLASIFPROD3, p.CLASIFPROD4, p.CLASIFPROD5, p.COLOR, p.COLORRGB, p.TALLA, p.IMAGEN, p.MONEDAS_COD, p.MONEDAS_DES, p.MONEDAS_ISO, p.PR_NETO)).ToArray();
		}

		public IEnumerable<ValorFiltro> DameListaFiltroCatalogo(string p_empgrupo_cod, string p_emp_cod
			, string p_lista_gaclasif_cod, string p_campo
			, Condicion p_filtros, Ordenacion p_orden, Nullable<Int32> p_pagina, Nullable<Int32> p_elementos
			, Condicion p_filtrosClasifProd)
		{
			String opcionesListado = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);
			String opciones_catalogo = LlamadasDalrazo.OpcionesListado(p_filtrosClasifProd);

			// `p_campo` names the field whose distinct values are listed; each row's NUMART count
			// is kept in the `ValorFiltro`.
			return Dalrazo.Bd.Cs_b2x_pkg.DAME_CLASIFART_CONT_P(Transaccion
				, p_empgrupo_cod, p_emp_cod
				, p_campo
				, p_lista_gaclasif_cod, opciones_catalogo 
				, idioma.CultureInfo.Name
				, opcionesListado).Select(p => new ValorFiltro(p.COD, p.DESCRIP, p.IMAGEN, p.NUMART)).ToArray();
		}

	}
}
