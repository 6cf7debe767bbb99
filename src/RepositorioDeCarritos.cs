/*
 * Manages the current client's shopping cart through database package calls: reading its header
 * and lines, adding, changing and deleting lines, emptying it and confirming it into an order.
 * Each call runs on the unit of work's transaction and sends the request's culture name. The
 * client code comes from the request's user (usuario.Ggclipr_cod), not from the IdUsuario
 * argument, which the methods receive but do not read. Adding a line returns the number later used
 * to read, update or delete that line.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Api.Abstracciones.B2B.Modelos;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Bd;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Idiomas.Modelos;
using Dalrazo.Jsons.Modelos;
using Dalrazo.Modelos;
using System.Data;
using Carrito = Dalrazo.Api.Abstracciones.B2B.Repositorios.IRepositorioDeCarritos.Carrito;
using Item = Dalrazo.Api.Abstracciones.B2B.Repositorios.IRepositorioDeCarritos.Item;
using Pedido = Dalrazo.Api.Abstracciones.B2B.Repositorios.IRepositorioDeCarritos.Pedido;

#pragma warning disable IDE0060, CA1822 // Quitar los parámetros sin usar
namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios
{
	[Repositorio(typeof(IRepositorioDeCarritos), ServiceLifetime.Scoped)]
	public class RepositorioDeCarritos : IRepositorioDeCarritos
	{
		private readonly IUnidadDeTrabajo unidadDeTrabajo;
		private readonly IdiomaDePeticion idioma;
		private readonly UsuarioDePeticion usuario;
		/// <summary>
		/// Read on every call, so each package call uses the transaction the unit of work holds at
		/// that moment.
		/// </summary>
		private IDbTransaction Transaccion => unidadDeTrabajo.Transaccion;

		public RepositorioDeCarritos(IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma, UsuarioDePeticion p_usuario) 
		{ 
			unidadDeTrabajo = p_unidadDeTrabajo;
			idioma = p_idioma;
			usuario = p_usuario;
		}

		// Métodos

		public void VaciaCarrito(string p_empgrupo_cod, string p_emp_cod, IdUsuario p_id)
		{
			Cs_b2x_pkg.BORRA_CARRITO(Transaccion, p_empgrupo_cod, p_emp_cod, "V", usuario.Ggclipr_cod, idioma.CultureInfo.Name);
		}

		public Carrito DameCarrito(string p_empgrupo_cod, string p_emp_cod, IdUsuario p_id)
		{
			Cs_b2x_pkg.DAME_CAB_CARRITO(Transaccion, p_empgrupo_cod, p_emp_cod, "V", usuario.Ggclipr_cod, idioma.CultureInfo.Name, out var cpago_cod, out var cpago_des, out var importe, out var imp_portes, out var desc_pon, out var imp_dto, out var dtocom_cod, out var dtocom_des);
			// importe and desc_pon must be present (.Value throws InvalidOperationException when
			// null), while missing imp_portes, imp_dto and dtocom_des become 0.
			return new Carrito(cpago_cod, cpago_des, importe.Value, imp_portes ?? 0, desc_pon.Value, imp_dto ?? 0, dtocom_cod, dtocom_des ?? 0);
		}

		public IEnumerable<Item> DameListaItems(string p_empgrupo_cod, string p_emp_cod, IdUsuario p_id, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos)
		{
			var condiciones = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);
			// The Select is returned without materializing, so Items are built when the caller
			// enumerates; a null in N_ITEM, C_UNI1, PR_PRECIO, IMPORTE or PR_NETO then throws
			// InvalidOperationException.
			return Cs_b2x_pkg.DAME_LIN_CARRITO(Transaccion, p_empgrupo_cod, p_emp_cod, "V", usuario.Ggclipr_cod, idioma.CultureInfo.Name, condiciones).Select(p => new Item(p.N_ITEM!.Value, p.GAART_COD, p.GAART_DES, p.DESCRIP, p.C_UNI1!.Value, p.GAUNITIP_UNI1, p.GAUNITIP_UNI1_DES, p.PR_PRECIO!.Value, p.PJ_DTOMED, p.IMPORTE!.Value, p.F_ENTRPREV, p.PR_NETO!.Value, p.MONEDAS_COD, p.MONEDAS_DES, p.MONEDAS_ISO));
		}

		public Item DameFichaItem(string p_empgrupo_cod, string p_emp_cod, IdUsuario p_id, int N_item)
		{
			// An int formats only to digits and an optional minus sign, so unlike article codes it
			// is not passed through Condicion.Escapa.
			Condicion condicion = Condicion.Crea($"(n_item:'{N_item}')");
			// Page 1 with one element; SingleOrDefault returns the default value when no line has
			// that number.
			return DameListaItems(p_empgrupo_cod, p_emp_cod, p_id, condicion, null, 1, 1).SingleOrDefault();
		}

		int IRepositorioDeCarritos.CreaCarrito(string p_empgrupo_cod, string p_emp_cod, IdUsuario p_id, string p_gaart_cod, decimal p_c_uni1)
		{
			 Cs_b2x_pkg.CREA_OFELIN_CARRITO(Transaccion, p_empgrupo_cod, p_emp_cod, "V", usuario.Ggclipr_cod, p_gaart_cod, p_c_uni1, idioma.CultureInfo.Name, out var n_item);
			// The number of the newly created line, which DameFichaItem, ActualizaItemCarrito and
			// BorraItemCarrito take to find it again.
			return n_item!.Value;
		}

		public void ActualizaItemCarrito(string p_empgrupo_cod, string p_emp_cod, IdUsuario p_id, int p_n_item, JsonPatchOperacion[] p_peticion)
		{
			(bool Actualizado, decimal? Original, decimal? Valor) = JsonPatch.Extrae<decimal?>(p_peticion, "/c_uni1");
			 // Extrae reads the /c_uni1 operation from the patch; the flag sent is "S" when it
			 // reports that path as updated and "N" otherwise, alongside the new and original
			 // quantities.
			 Cs_b2x_pkg.MODIF_OFELIN_CARRITO(Transaccion, p_empgrupo_cod, p_emp_cod, "V", usuario.Ggclipr_cod, p_n_item, Valor, Original, Actualizado ? "S" : "N", idioma.CultureInfo.Name);
		}

		public void BorraItemCarrito(string p_empgrupo_cod, string p_emp_cod, IdUsuario p_id, int p_n_item)
		{
			Cs_b2x_pkg.BORRA_OFELIN_CARRITO(Transaccion, p_empgrupo_cod, p_emp_cod, "V", usuario.Ggclipr_cod, p_n_item, idioma.CultureInfo.Name);
		}

		public Pedido ConfirmaCarrito(string p_empgrupo_cod, string p_emp_cod, IdUsuario p_id, string p_comentario, string p_rsocdir_cod)
		{
			Cs_b2x_pkg.CONFIRMA_CARRITO(Transaccion, p_empgrupo_cod, p_emp_cod, "V", usuario.Ggclipr_cod, p_comentario, idioma.CultureInfo.Name, p_rsocdir_cod, out var ref_externa, out var doc_srv);
			// doc_srv must come back non-null or .Value throws InvalidOperationException after the
			// confirmation call has already run.
			return new Pedido(ref_externa!, doc_srv!.Value);
		}
	}
}
