/*
 * Reads the article catalogue for a company group and company through database package calls. Each
 * returned row becomes one of the repository's article, accessory, related-article, image,
 * order-history or search-index records. Every call runs on the transaction held by the injected
 * unit of work and, unless a culture is given, sends the request's culture name for
 * language-dependent text. Listing methods first turn filters, ordering and paging into options
 * through LlamadasDalrazo, then pass them to the package call. The two verification methods
 * translate an integer result code into an enum value.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Idiomas.Modelos;
using System.Data;
using static Dalrazo.Bd.Cs_b2x_pkg;
using static Dalrazo.Bd.Cs_b2x_verif_pkg;
using Articulo = Dalrazo.Api.Abstracciones.B2B.Repositorios.IRepositorioDeArticulos.Articulo;
using Relacionado = Dalrazo.Api.Abstracciones.B2B.Repositorios.IRepositorioDeArticulos.Relacionado;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios
{
	/// <summary>
	/// Registered as a scoped service for IRepositorioDeArticulos, so one instance serves one
	/// dependency injection scope together with the unit of work and request language it receives.
	/// </summary>
	[Repositorio(typeof(IRepositorioDeArticulos), ServiceLifetime.Scoped)]
	public class RepositorioDeArticulos : IRepositorioDeArticulos
	{
		private readonly IUnidadDeTrabajo unidadDeTrabajo;
		private readonly IdiomaDePeticion idioma;
		/// <summary>
		/// Read on every call rather than stored, so each database call uses whatever transaction
		/// the unit of work holds at that moment.
		/// </summary>
		private IDbTransaction Transaccion => unidadDeTrabajo.Transaccion;

		public RepositorioDeArticulos(IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma)
		{
			unidadDeTrabajo = p_unidadDeTrabajo;
			idioma = p_idioma;
		}

		// Métodos del repositorio
		public Articulo DameArticulo(string p_empgrupo_cod, string p_emp_cod, string p_gaart_cod, int? p_ggclipr_cod, int? p_gvagente_cod, string p_tip_imagen)
		{
			// The code is placed between quotes in the filter text with its quotes doubled, so it
			// stays one value.
			Condicion filtro = Condicion.Crea($"(gaart_cod:'{Condicion.Escapa(p_gaart_cod)}')");
			// Reuses DameLista with page 1 and one element per page; SingleOrDefault yields the
			// default value when no article has that code.
			return DameLista(p_empgrupo_cod, p_emp_cod, p_ggclipr_cod, p_gvagente_cod, p_tip_imagen, filtro, null, 1, 1).Elementos.SingleOrDefault();
		}
		public ListadoPaginado<Articulo> DameLista(string p_empgrupo_cod, string p_emp_cod, int? p_ggclipr_cod, int? p_gvagente_cod, string p_tip_imagen, Condicion p_condicion, Ordenacion p_ordenacion, int? p_pagina, int? p_elementos)
		{
			// The page argument sent to the package call is fixed at 1; the requested page and
			// size go into the load options and again to DameListadoPaginado, which builds the
			// paged result from the projected rows.
			int Pagina = 1;
			var opcionesDeCarga = LlamadasDalrazo.OpcionesCarga(p_condicion, p_ordenacion, p_pagina, p_elementos);
			return DAME_LISTA_ARTICULOS(Transaccion, p_empgrupo_cod, p_emp_cod, idioma.CultureInfo.Name, p_ggclipr_cod, p_gvagente_cod, p_tip_imagen, DateTime.Today, Pagina, opcionesDeCarga)
				.Select(MapeaArticulo).DameListadoPaginado(p_pagina, p_elementos);
		}
		/// <summary>
		/// Positional mapping: the argument order must match the Articulo constructor, so adding or
		/// reordering a column means changing both.
		/// </summary>
		private static Articulo MapeaArticulo(IDAME_LISTA_ARTICULOS p_registro) => new(p_registro.GAART_COD, p_registro.GAART_DES, p_registro.GAARTDES_DES, p_registro.GAARTDES_ENRIQ, p_registro.PR_PRECIO, p_registro.DESCUENTO, p_registro.CANTIDADDISPONIBLE, p_registro.DISPONIBILIDAD, p_registro.CANTIDADVENDIDA, p_registro.F_DISPONIBLE, p_registro.CLASIFPROD1, p_registro.CLASIFPROD2, p_registro.CLASIFPROD3, p_registro.CLASIFPROD4, p_registro.CLASIFPROD5, p_registro.COLOR, p_registro.COLORRGB, p_registro.TALLA, p_registro.IMAGEN, p_registro.MONEDAS_COD, p_registro.MONEDAS_DES, p_registro.MONEDAS_ISO, p_registro.PR_NETO);

		public IEnumerable<IRepositorioDeArticulos.Accesorio> DameListaAccesorio(string p_empgrupo_cod, string p_emp_cod, string p_gaart_cod, int? p_ggclipr_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos)
		{
			int Pagina = 1;
			var condiciones = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);
			// ToArray builds every Accesorio before returning, so the caller gets a finished array
			// rather than a deferred projection.
			return DAME_GAART_ACCES(Transaccion, p_empgrupo_cod, p_emp_cod, "V", p_ggclipr_cod, p_gaart_cod, idioma.CultureInfo.Name, DateTime.Today, Pagina, condiciones).
				Select(p => new IRepositorioDeArticulos.Accesorio(p.GAART_COD, p.DESCRIP, p.GAARTDES_DES, p.GAARTDES_ENRIQ, p.PRECIO, p.DESCUENTO, p.CANTIDADDISPONIBLE, p.DISPONIBILIDAD, p.F_DISPONIBLE, p.IMAGEN, p.PR_NETO)).ToArray();
		}

		public IEnumerable<Relacionado> DameListaRelacionados(string p_empgrupo_cod, string p_emp_cod, string p_gaart_cod, int p_ggclipr_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos)
		{
			int Pagina = 1;
			var condiciones = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);
			// Unlike the accessory call, this one takes the client code as a non-nullable int and
			// passes an extra fixed "F" argument.
			return DAME_GAART_RELAC(Transaccion, p_empgrupo_cod, p_emp_cod, "V", p_ggclipr_cod, p_gaart_cod, "F", idioma.CultureInfo.Name, DateTime.Today, Pagina, condiciones).
				Select(p => new Relacionado(p.GAART_COD, p.GAART_DES, p.GAARTDES_DES, p.GAARTDES_ENRIQ, p.PR_PRECIO, p.DESCUENTO, p.CANTIDADDISPONIBLE, p.DISPONIBILIDAD, p.IMAGEN, p.F_DISPONIBLE, p.PR_NETO)).ToArray();
		}

		public IEnumerable<IRepositorioDeArticulos.Imagen> DameListaImagen(string p_empgrupo_cod, string p_emp_cod, string p_gaart_cod,int? p_pagina, int? p_elementos)
		{
			// Images take no filter or ordering; only paging reaches the listing options.
			var condiciones = LlamadasDalrazo.OpcionesListado(null, null, p_pagina, p_elementos);
			return DAME_GAART_IMAGEN(Transaccion, p_empgrupo_cod, p_emp_cod, p_gaart_cod,"I",
				idioma.CultureInfo.Name, condiciones).Select(p => new IRepositorioDeArticulos.Imagen(p.FICHERO, p.DESCRIPCION, p.OBSERVACION)).ToArray();
		}

		public IRepositorioDeArticulos.VerificacionArticulo VerificaArticulo(string p_empgrupo_cod, string p_emp_cod, string p_gaart_cod)
		{
			VERIF_ARTICULO(Transaccion, p_empgrupo_cod, p_emp_cod, p_gaart_cod, out var resultado);
			// Example: a result of 2 returns Compra; any value outside 0 to 3 throws
			// NotSupportedException, so an unknown code stops here instead of being mapped to some
			// state.
			return resultado switch
			{
				0 => IRepositorioDeArticulos.VerificacionArticulo.Bloqueado,
				1 => IRepositorioDeArticulos.VerificacionArticulo.NoExiste,
				2 => IRepositorioDeArticulos.VerificacionArticulo.Compra,
				3 => IRepositorioDeArticulos.VerificacionArticulo.Venta,
				_ => throw new NotSupportedException()
			};
		}

		public IRepositorioDeArticulos.VerificacionArticuloDocum VerificaArticuloDocum(string p_empgrupo_cod, string p_emp_cod, string p_gaart_cod, DateTime p_f_docum)
		{
			VERIF_ARTICULO_DOCUM(Transaccion, p_empgrupo_cod, p_emp_cod, p_gaart_cod, p_f_docum, out var resultado);
			// Same mapping as VerificaArticulo plus code 4 for Promocion; the document date is
			// passed through to the package call.
			return resultado switch
			{
				0 => IRepositorioDeArticulos.VerificacionArticuloDocum.Bloqueado,
				1 => IRepositorioDeArticulos.VerificacionArticuloDocum.NoExiste,
				2 => IRepositorioDeArticulos.VerificacionArticuloDocum.Compra,
				3 => IRepositorioDeArticulos.VerificacionArticuloDocum.Venta,
				4 => IRepositorioDeArticulos.VerificacionArticuloDocum.Promocion,
				_ => throw new NotSupportedException()
			};
		}

		public IRepositorioDeArticulos.HistorialPedidos[] DameListaHistorialPedidos(string p_empgrupo_cod, string p_emp_cod, string p_gaart_cod)

		{
			int max_contador = 120;
			// The fixed value 120 is passed as max_contador; each returned row keeps only the
			// document and the article code.
			return DAME_HIST_PEDIDOS(Transaccion, p_empgrupo_cod, p_emp_cod, "V", p_gaart_cod, max_contador).Select(p => new IRepositorioDeArticulos.HistorialPedidos(p.DOCUMENTO, p.GAART_COD)).ToArray();
		}

		public IEnumerable<IRepositorioDeArticulos.ArticuloIndexa> DameListaArticuloIndexa(string p_empgrupo_cod, string p_emp_cod, string p_cultureInfo, string p_tip_imagen, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos)
		{
			var condiciones = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);
			// A null or empty culture falls back to the request's culture name; for example,
			// passing "" during a request in es-ES sends "es-ES".
			return DAME_LISTA_GAARTBUSC(Transaccion, p_empgrupo_cod, p_emp_cod, string.IsNullOrEmpty(p_cultureInfo) ? idioma.CultureInfo.Name : p_cultureInfo, p_tip_imagen, condiciones).
				Select(p => new IRepositorioDeArticulos.ArticuloIndexa(p.GAART_COD, p.GAART_DES, p.GAARTDES_DES, p.GAARTDES_ENRIQ, p.IMAGEN)).ToArray();
		}
	}
}
