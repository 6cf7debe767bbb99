/*
 * Builds the filter lookups from Cs_b2x_pkg calls made with the fixed literals "PED", "V" and 6
 * and with the request culture. DameLista returns filter definitions ordered by CAMPO. DameEstados
 * and DameTipos return code and description pairs. DameValores returns one field's values with
 * their PADRE code. The only state is the injected unit of work and language, read on each call,
 * so there is no required call order, and every method materializes its rows into an array.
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
	/// Repositorio para los filtros de pedidos de venta
	/// </summary>
	[Repositorio(typeof(IRepositorioDeFiltrosPedidoVenta), ServiceLifetime.Scoped)]
	public class RepositorioDeFiltrosPedidoVenta : IRepositorioDeFiltrosPedidoVenta
	{
		/// <summary>
		/// Accessed only through Transaccion, so each lookup runs in the transaction current at
		/// call time, not at construction.
		/// </summary>
		private readonly IUnidadDeTrabajo unidadDeTrabajo;
		/// <summary>
		/// Supplies CultureInfo.Name, for example "es-ES", as the language argument of every call.
		/// </summary>
		private readonly IdiomaDePeticion idioma;

		private System.Data.IDbTransaction Transaccion => unidadDeTrabajo.Transaccion;

		/// <summary>
		/// Constructor por parametros
		/// </summary>
		public RepositorioDeFiltrosPedidoVenta( IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma )
		{
			unidadDeTrabajo = p_unidadDeTrabajo;
			idioma = p_idioma;
		}

		/// <see cref="IRepositorioDeFiltrosPedidoVenta.DameLista"/>
		public IEnumerable<IRepositorioDeFiltrosPedidoVenta.Filtro> DameLista( string p_empgrupo_cod, string p_emp_cod )
		{
			// Called without paging or filter options, so every definition is returned and the
			// ordering is done in memory below.
			var lista_gxclasif =
				Cs_b2x_pkg.DAME_GXCLASIFIL(
					Transaccion
					, p_empgrupo_cod
					, p_emp_cod
					, idioma.CultureInfo.Name
					, 6
					, "PED"
					);

			// A stable sort by CAMPO, so ties keep the call's row order. ToArray performs the
			// projection immediately, and an empty result becomes an empty array.
			return lista_gxclasif
				.OrderBy(( p ) => p.CAMPO )
				.Select(
					( p ) =>
						new IRepositorioDeFiltrosPedidoVenta.Filtro(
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

		/// <see cref="IRepositorioDeFiltrosPedidoVenta.DameEstados"/>
		public IEnumerable<IRepositorioDeFiltrosPedidoVenta.Valor> DameEstados( string p_empgrupo_cod, string p_emp_cod, Condicion p_condicion, Ordenacion? p_orden, int? p_pagina, int? p_elementos )
		{
			// OpcionesListado combines condition, order, page and page size into the options
			// argument. The rows keep the order the call returns.
			var opciones = LlamadasDalrazo.OpcionesListado( p_condicion, p_orden, p_pagina, p_elementos );
			var lista =
				Cs_b2x_pkg.DAME_ESTADOS_PERM(
					Transaccion
					, p_empgrupo_cod
					, p_emp_cod
					, "V"
					, idioma.CultureInfo.Name
					, opciones
					);

			return lista
				.Select(
					( p ) =>
						new IRepositorioDeFiltrosPedidoVenta.Valor(
							p.COD,
							p.DESCRIP
							)
					)
				.ToArray()
				;
		}

		/// <see cref="IRepositorioDeFiltrosPedidoVenta.DameTipos"/>
		public IEnumerable<IRepositorioDeFiltrosPedidoVenta.Valor> DameTipos( string p_empgrupo_cod, string p_emp_cod, Condicion p_condicion, Ordenacion? p_orden, int? p_pagina, int? p_elementos )
		{
			var opciones = LlamadasDalrazo.OpcionesListado( p_condicion, p_orden, p_pagina, p_elementos );
			var lista =
				Cs_b2x_pkg.DAME_TIPOS_DOCUM_FIL(
					Transaccion
					, p_empgrupo_cod
					, p_emp_cod
					, "V"
					, "PED"
					, idioma.CultureInfo.Name
					, opciones
					);

			return lista
				.Select(
					( p ) =>
						new IRepositorioDeFiltrosPedidoVenta.Valor(
							p.COD,
							p.DESCRIP
							)
					)
				.ToArray()
				;
		}

		/// <see cref="IRepositorioDeFiltrosPedidoVenta.DameValores"/>
		public IEnumerable<IRepositorioDeFiltrosPedidoVenta.Valor> DameValores( string p_empgrupo_cod, string p_emp_cod, string p_campo, Condicion p_filtros, int? p_pagina, int? p_elementos )
		{
			// Passing null as the order leaves ordering to the call, since no order parameter is
			// exposed. p_campo selects which field's values are fetched.
			var opciones = LlamadasDalrazo.OpcionesListado( p_filtros, null, p_pagina, p_elementos );
			var lista =
				Cs_b2x_pkg.DAME_GXCLASIFPAD(
					Transaccion
					, p_empgrupo_cod
					, p_emp_cod
					, idioma.CultureInfo.Name
					, p_campo
					, "PED"
					, opciones
					);

			// The three-argument Valor keeps PADRE with each code, which the state and type
			// lookups do not.
			return lista
				.Select(
					( p ) =>
						new IRepositorioDeFiltrosPedidoVenta.Valor(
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
