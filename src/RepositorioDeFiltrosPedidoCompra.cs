/*
 * Serves filter lookups through Cs_b2x_pkg calls, each made with fixed literals ("PEDC", "C",
 * "PED", 6) and the request culture. DameListaClatip returns filter definitions sorted by CAMPO.
 * DameEstados and DameTiposPedido return code and description pairs. DameValoresFiltros returns
 * the values of one field together with their PADRE code. Every method reads the current
 * transaction from the injected unit of work, so the methods can be called in any order, and each
 * method returns an array.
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
	/// Repositorio para los filtros de pedidos de compra
	/// </summary>
	[Repositorio(typeof(IRepositorioDeFiltrosPedidoCompra), ServiceLifetime.Scoped)]
	public class RepositorioDeFiltrosPedidoCompra : IRepositorioDeFiltrosPedidoCompra
	{
		/// <summary>
		/// Read on every call through Transaccion rather than stored, so each query joins whatever
		/// transaction the unit of work holds at that moment.
		/// </summary>
		private readonly IUnidadDeTrabajo unidadDeTrabajo;
		/// <summary>
		/// Only its CultureInfo.Name is used, passed to every call as a culture name such as
		/// "es-ES".
		/// </summary>
		private readonly IdiomaDePeticion idioma;

		private System.Data.IDbTransaction Transaccion => unidadDeTrabajo.Transaccion;

		/// <summary>
		/// Constructor por parametros
		/// </summary>
		public RepositorioDeFiltrosPedidoCompra( IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma )
		{
			unidadDeTrabajo = p_unidadDeTrabajo;
			idioma = p_idioma;
		}

		/// <see cref="IRepositorioDeFiltrosPedidoCompra.DameListaClatip"/>
		public IEnumerable<IRepositorioDeFiltrosPedidoCompra.Filtro> DameListaClatip( string p_empgrupo_cod, string p_emp_cod )
		{
			// No filter, order or page options are passed here, so the full definition list comes
			// back and is sorted below.
			var lista_gxclasif =
				Cs_b2x_pkg.DAME_GXCLASIFIL(
					Transaccion
					, p_empgrupo_cod
					, p_emp_cod
					, idioma.CultureInfo.Name
					, 6
					, "PEDC"
					);

			// OrderBy is stable, so rows with the same CAMPO keep the order the call returned.
			// ToArray builds every Filtro before returning, which gives the caller an empty array
			// when there are no rows and means enumerating the result again does not query again.
			return lista_gxclasif
				.OrderBy(( p ) => p.CAMPO )
				.Select(
					( p ) =>
						new IRepositorioDeFiltrosPedidoCompra.Filtro(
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

		/// <see cref="IRepositorioDeFiltrosPedidoCompra.DameEstados"/>
		public IEnumerable<IRepositorioDeFiltrosPedidoCompra.Valor> DameEstados( string p_empgrupo_cod, string p_emp_cod, Condicion p_condicion, Ordenacion? p_orden, int? p_pagina, int? p_elementos )
		{
			// Condition, order and paging are packed into one options object and passed through
			// unchanged. Rows are not sorted again here.
			var opciones = LlamadasDalrazo.OpcionesListado( p_condicion, p_orden, p_pagina, p_elementos );
			var lista =
				Cs_b2x_pkg.DAME_ESTADOS_PERM(
					Transaccion
					, p_empgrupo_cod
					, p_emp_cod
					, "C"
					, idioma.CultureInfo.Name
					, opciones
					);

			return lista
				.Select(
					( p ) =>
						new IRepositorioDeFiltrosPedidoCompra.Valor(
							p.COD,
							p.DESCRIP
							)
					)
				.ToArray()
				;
		}

		/// <see cref="IRepositorioDeFiltrosPedidoCompra.DameTiposPedido"/>
		public IEnumerable<IRepositorioDeFiltrosPedidoCompra.Valor> DameTiposPedido( string p_empgrupo_cod, string p_emp_cod, Condicion p_condicion, Ordenacion? p_orden, int? p_pagina, int? p_elementos )
		{
			var opciones = LlamadasDalrazo.OpcionesListado( p_condicion, p_orden, p_pagina, p_elementos );
			var lista =
				Cs_b2x_pkg.DAME_TIPOS_DOCUM_FIL(
					Transaccion
					, p_empgrupo_cod
					, p_emp_cod
					, "C"
					, "PED"
					, idioma.CultureInfo.Name
					, opciones
					);

			return lista
				.Select(
					( p ) =>
						new IRepositorioDeFiltrosPedidoCompra.Valor(
							p.COD,
							p.DESCRIP
							)
					)
				.ToArray()
				;
		}

		/// <see cref="IRepositorioDeFiltrosPedidoCompra.DameValoresFiltros"/>
		public IEnumerable<IRepositorioDeFiltrosPedidoCompra.Valor> DameValoresFiltros( string p_empgrupo_cod, string p_emp_cod, string p_campo, Condicion p_filtros, int? p_pagina, int? p_elementos )
		{
			// This lookup has no order parameter, so null is passed for it. Unlike the state and
			// type lookups, each Valor here also carries PADRE.
			var opciones = LlamadasDalrazo.OpcionesListado( p_filtros, null, p_pagina, p_elementos );
			var lista =
				Cs_b2x_pkg.DAME_GXCLASIFPAD(
					Transaccion
					, p_empgrupo_cod
					, p_emp_cod
					, idioma.CultureInfo.Name
					, p_campo
					, "PEDC"
					, opciones
					);

			return lista
				.Select(
					( p ) =>
						new IRepositorioDeFiltrosPedidoCompra.Valor(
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
