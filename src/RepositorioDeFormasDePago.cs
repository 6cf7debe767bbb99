/*
 * Lists payment forms from Cs_b2x_pkg.DAME_FPAGO, passing the request culture and the caller's
 * filter, order and paging. The rows are mapped to FormaDePago code and description pairs and
 * returned as an array. The transaction comes from the injected unit of work when the call is
 * made.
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
	/// Repositorio de FormasDePago
	/// </summary>
	[Repositorio(typeof(IRepositorioDeFormasDePago), ServiceLifetime.Scoped)]
	public class RepositorioDeFormasDePago : IRepositorioDeFormasDePago
	{
		private readonly IUnidadDeTrabajo unidadDeTrabajo;
		private readonly IdiomaDePeticion idioma;

		private System.Data.IDbTransaction Transaccion => unidadDeTrabajo.Transaccion;

		/// <summary>
		/// Constructor por parametros
		/// </summary>
		public RepositorioDeFormasDePago( IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma )
		{
			unidadDeTrabajo = p_unidadDeTrabajo;
			idioma = p_idioma;
		}

		/// <see cref="IRepositorioDeFormasDePago.DameLista"/>
		public IEnumerable<IRepositorioDeFormasDePago.FormaDePago> DameLista( Condicion p_filtros, Ordenacion? p_orden, int? p_pagina, int? p_elementos )
		{
			// The filter, order and paging arguments are packed into one options value. The rows
			// keep the order the call returns and are not sorted again here.
			var opciones = LlamadasDalrazo.OpcionesListado( p_filtros, p_orden, p_pagina, p_elementos );
			var lista =
				Cs_b2x_pkg.DAME_FPAGO(
					Transaccion
					, idioma.CultureInfo.Name
					, opciones
					);

			// ToArray materializes the list inside the current transaction, and an empty result
			// gives an empty array.
			return lista
				.Select(
					( p ) =>
						new IRepositorioDeFormasDePago.FormaDePago(
							p.COD,
							p.DESCRIP
							)
					)
				.ToArray()
				;
		}

	}
}
