/*
 * Collects filter data from Cs_b2x_pkg with the request culture. DameLista and DameValores use the
 * literal "FAC" and DameTipos uses "V" and "FAC". DameEstados reads DAME_CFESTADOS and
 * DameTiposEfecto reads DAME_TEFECT, and both return code and description pairs. DameLista sorts
 * filter definitions by CAMPO, and DameValores adds each value's PADRE. The injected unit of work
 * and language are the only shared state, both read per call, so the methods are independent of
 * one another. Each result is copied into an array before returning.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Bd.Servicios;
using Dalrazo.Bd;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Idiomas.Modelos;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios
{
	/// <summary>
	/// Repositorio para los filtros de venencimientos de facturas de venta
	/// </summary>
	[Repositorio(typeof(IRepositorioDeFiltrosVencimientosFacturaVenta), ServiceLifetime.Scoped)]
	public class RepositorioDeFiltrosVencimientosFacturaVenta : IRepositorioDeFiltrosVencimientosFacturaVenta
	{
		/// <summary>
		/// Never used directly, only through Transaccion, so every call uses the unit of work's
		/// transaction as it stands when the query runs.
		/// </summary>
		private readonly IUnidadDeTrabajo unidadDeTrabajo;
		/// <summary>
		/// Only its culture name, such as "es-ES", reaches the calls.
		/// </summary>
		private readonly IdiomaDePeticion idioma;

		private System.Data.IDbTransaction Transaccion => unidadDeTrabajo.Transaccion;

		/// <summary>
		/// Constructor por parametros
		/// </summary>
		public RepositorioDeFiltrosVencimientosFacturaVenta( IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma )
		{
			unidadDeTrabajo = p_unidadDeTrabajo;
			idioma = p_idioma;
		}

		/// <see cref="IRepositorioDeFiltrosVencimientosFacturaVenta.DameEstados"/>
		public IEnumerable<IRepositorioDeFiltrosVencimientosFacturaVenta.Valor> DameEstados( string p_empgrupo_cod, string p_emp_cod, Condicion p_condicion, Ordenacion? p_orden, int? p_pagina, int? p_elementos )
		{
			// Condition, order, page and size are folded into one options value that shapes the
			// rows DAME_CFESTADOS returns.
			var opciones = LlamadasDalrazo.OpcionesListado( p_condicion, p_orden, p_pagina, p_elementos );
			var lista =
				Cs_b2x_pkg.DAME_CFESTADOS(
					Transaccion
					, idioma.CultureInfo.Name
					, opciones
					);

			// Rows are projected into code and description pairs with no extra sorting. ToArray
			// ends enumeration here, so no rows give an empty array.
			return lista
				.Select(
					( p ) =>
						new IRepositorioDeFiltrosVencimientosFacturaVenta.Valor(
							p.COD,
							p.DESCRIP
							)
					)
				.ToArray()
				;
		}

		/// <see cref="IRepositorioDeFiltrosVencimientosFacturaVenta.DameLista"/>
		public IEnumerable<IRepositorioDeFiltrosVencimientosFacturaVenta.Filtro> DameLista( string p_empgrupo_cod, string p_emp_cod )
		{
			// No listing options are passed, so the whole definition set is fetched and sorted in
			// memory.
			var lista_gxclasif =
				Cs_b2x_pkg.DAME_GXCLASIFIL(
					Transaccion
					, p_empgrupo_cod
					, p_emp_cod
					, idioma.CultureInfo.Name
					, 6
					, "FAC"
					);

			// OrderBy is stable, so definitions that share a CAMPO stay in the order the call
			// produced them.
			return lista_gxclasif
				.OrderBy(( p ) => p.CAMPO )
				.Select(
					( p ) =>
						new IRepositorioDeFiltrosVencimientosFacturaVenta.Filtro(
							p.CAMPO,
							p.GXCLATIP_COD,
							p.DESCRIP,
							p.CODLIBRE_SN,
							p.NUM_SN,
							p.N_DIGITOS,
							p.N_DECIM,
							p.GXCLATIP_PAD,
							p.GXCLASIF_COD,
							p.DESCRIP_XXX
							)
					)
				.ToArray()
				;
		}

		/// <see cref="IRepositorioDeFiltrosVencimientosFacturaVenta.DameTiposEfecto"/>
		public IEnumerable<IRepositorioDeFiltrosVencimientosFacturaVenta.Valor> DameTiposEfecto( string p_empgrupo_cod, string p_emp_cod, Condicion p_condicion, Ordenacion? p_orden, int? p_pagina, int? p_elementos )
		{
			// These options are built the same way as for the states, so paging and condition
			// reach DAME_TEFECT unchanged.
			var opciones = LlamadasDalrazo.OpcionesListado( p_condicion, p_orden, p_pagina, p_elementos );
			var lista =
				Cs_b2x_pkg.DAME_TEFECT(
					Transaccion
					, idioma.CultureInfo.Name
					, opciones
					);

			return lista
				.Select(
					( p ) =>
						new IRepositorioDeFiltrosVencimientosFacturaVenta.Valor(
							p.COD,
							p.DESCRIP
							)
					)
				.ToArray()
				;
		}

		/// <see cref="IRepositorioDeFiltrosVencimientosFacturaVenta.DameTipos"/>
		public IEnumerable<IRepositorioDeFiltrosVencimientosFacturaVenta.Valor> DameTipos( string p_empgrupo_cod, string p_emp_cod, Condicion p_condicion, Ordenacion? p_orden, int? p_pagina, int? p_elementos )
		{
			// Unlike the two lookups above, this call receives the company codes and the literals
			// "V" and "FAC".
			var opciones = LlamadasDalrazo.OpcionesListado( p_condicion, p_orden, p_pagina, p_elementos );
			var lista =
				Cs_b2x_pkg.DAME_TIPOS_DOCUM_FIL(
					Transaccion
					, p_empgrupo_cod
					, p_emp_cod
					, "V"
					, "FAC"
					, idioma.CultureInfo.Name
					, opciones
					);

			return lista
				.Select(
					( p ) =>
						new IRepositorioDeFiltrosVencimientosFacturaVenta.Valor(
							p.COD,
							p.DESCRIP
							)
					)
				.ToArray()
				;
		}

		/// <see cref="IRepositorioDeFiltrosVencimientosFacturaVenta.DameValores"/>
		public IEnumerable<IRepositorioDeFiltrosVencimientosFacturaVenta.Valor> DameValores( string p_empgrupo_cod, string p_emp_cod, string p_campo, Condicion p_filtros, int? p_pagina, int? p_elementos )
		{
			// There is no order parameter, so null fills that slot. p_filtros and the paging still
			// apply.
			var opciones = LlamadasDalrazo.OpcionesListado( p_filtros, null, p_pagina, p_elementos );
			var lista =
				Cs_b2x_pkg.DAME_GXCLASIFPAD(
					Transaccion
					, p_empgrupo_cod
					, p_emp_cod
					, idioma.CultureInfo.Name
					, p_campo
					, "FAC"
					, opciones
					);

			// Keeping PADRE gives each value its parent code, which the other Valor results omit.
			return lista
				.Select(
					( p ) =>
						new IRepositorioDeFiltrosVencimientosFacturaVenta.Valor(
							p.COD,
							p.DESCRIP,
							p.PADRE
							)
					)
				.ToArray()
				;
		}

	}
}
