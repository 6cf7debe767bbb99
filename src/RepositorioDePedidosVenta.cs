/*
 * Exposes database package calls through IRepositorioDePedidosVenta: listing and reading orders,
 * their addresses, lines, discounts and surcharges, checking access, validating and editing lines,
 * and creating, copying and deleting orders. Every call runs on the unit of work's current
 * transaction and passes the fixed "V" argument, and most also pass the request culture name. List
 * methods first turn filters, ordering and paging into one options string, then map each returned
 * row into an interface record. Single-record reads reuse the list methods with a one-element
 * filter and page, and creation and copy end by reading the new order back through
 * DameFichaPedido. Partial updates unpack JSON Patch operations into a value, error and "S"/"N"
 * presence triple per field, and new orders are built in a fixed order: addresses and header, then
 * lines, then a finalize call.
 */
namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios;

using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using Dalrazo.Bd.Servicios;
using Dalrazo.Bd.Llamadas;
using static Dalrazo.Bd.Cs_b2x_pkg;
using static Dalrazo.Bd.Cs_b2x_verif_pkg;
using Dalrazo.Utilidades;
using Dalrazo.Idiomas.Modelos;
using Dalrazo.Filtros;
using Dalrazo.Jsons.Modelos;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Api.Abstracciones.B2B.Modelos;

using Dalrazo.Api.Abstracciones.B2B.CasosDeUso.PedidosVenta;
using Dalrazo.CasosDeUso.Atributos;
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Modelos;


/// <summary>
/// The attribute names IRepositorioDePedidosVenta as the contract and ServiceLifetime.Scoped as the
/// lifetime of this repository.
/// </summary>
[Repositorio(typeof(IRepositorioDePedidosVenta), ServiceLifetime.Scoped)]
public class RepositorioDePedidosVenta : RepositorioDeDocumentos, IRepositorioDePedidosVenta {

	/// <summary>
	/// Read on every use rather than stored, so each package call gets whatever transaction the
	/// unit of work holds at that moment; unidadDeTrabajo, like idioma and usuario, is inherited
	/// from the base class.
	/// </summary>
	IDbTransaction Transaccion => unidadDeTrabajo.Transaccion;

	/// <summary>
	/// All three dependencies go straight to the base; this class keeps no state of its own besides
	/// the Transaccion shortcut.
	/// </summary>
	public RepositorioDePedidosVenta(IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma, UsuarioDePeticion p_usuario)
		: base(p_unidadDeTrabajo, p_idioma, p_usuario)
	{ }

	/// <summary>
	/// Looks up one order by running DameListaPedidos with a filter on type code and number and a
	/// page of one element, so the same user data and row mapping apply. Returns null when nothing
	/// matches; if the page holds several rows only the first is kept.
	/// </summary>
	public IRepositorioDePedidosVenta.Pedido DameFichaPedido(
		string p_empgrupo_cod,
		string p_emp_cod,
		string p_ggpedtip_cod,
		int p_n_pedido
	) {
		// The filter text is built by inserting the order type between quotes, with any quote
		// inside p_ggpedtip_cod doubled.
		Condicion filtros = Condicion.Crea($"(ggpedtip_cod:'{Condicion.Escapa(p_ggpedtip_cod)}',n_pedido:'{p_n_pedido}')");
		return DameListaPedidos(p_empgrupo_cod, p_emp_cod, filtros, null, 1, 1).Elementos.FirstOrDefault();
	}

	/// <summary>
	/// Lists orders for a group and company, sending the request user's client, agent and user
	/// codes and the culture name with every request. The mapped rows and the same page and size go
	/// to DameListaPaginado to build the paged result.
	/// </summary>
	public ListadoPaginado<IRepositorioDePedidosVenta.Pedido> DameListaPedidos(
		string p_empgrupo_cod,
		string p_emp_cod,
		Condicion p_filtros,
		Ordenacion p_orden,
		int? p_pagina,
		int? p_elementos)
	{
		// Built with OpcionesCarga, whereas the address, line, discount and surcharge lists build
		// their options with OpcionesListado.
		string opciones = LlamadasDalrazo.OpcionesCarga(p_filtros, p_orden, p_pagina, p_elementos);
		// Select is deferred, so each row is mapped only when enumerated; every .Value read
		// (N_PEDIDO, GGCLIPR_COD, F_PED and the five amounts) throws InvalidOperationException if
		// that column came back null.
		IEnumerable<IRepositorioDePedidosVenta.Pedido> pedidos = DAME_LISTA_PEDIDO(
			Transaccion,
			p_empgrupo_cod,
			p_emp_cod,
			"V",
			usuario.Ggclipr_cod,
			usuario.Gvagente_cod,
			usuario.Usrnom_cod,
			idioma.CultureInfo.Name,
			opciones)
		.Select(p => new IRepositorioDePedidosVenta.Pedido(
			Ggpedtip_cod: p.GGPEDTIP_COD,
			Ggpedtip_des: p.GGPEDTIP_DES,
			N_pedido: p.N_PEDIDO.Value,
			Ggclipr_cod: p.GGCLIPR_COD.Value,
			Ggclipr_nom: p.GGCLIPR_NOM,
			Gvagente_cod: p.GVAGENTE_COD,
			Gvagente_des: p.GVAGENTE_DES,
			F_ped: p.F_PED.Value,
			Ggestado_cod: p.GGESTADO_COD,
			Ggestado_des: p.GGESTADO_DES,
			Rsocial_cod: p.RSOCIAL_COD,
			Rsocial_nom: p.RSOCIAL_NOM,
			Ggmenvio_cod: p.GGMENVIO_COD,
			Ggmenvio_des: p.GGMENVIO_DES,
			Portpag: p.PORTPAG,
			Atte: p.ATTE,
			Monedas_cod: p.MONEDAS_COD,
			Monedas_des: p.MONEDAS_DES,
			Importe_lineas: p.IMPORTE_LINEAS.Value,
			Importe_dto: p.IMPORTE_DTO.Value,
			Importe_impu: p.IMPORTE_IMPU.Value,
			Importe_total: p.IMPORTE_TOTAL.Value,
			Hist_sn: p.HIST_SN,
			Su_ref_ped: p.SU_REF_PED,
			Clasifcli1: p.CLASIFCLI1,
			Clasifcli2: p.CLASIFCLI2,
			Clasifcli3: p.CLASIFCLI3,
			Comentario: p.COMENTARIO,
			Importe_rec: p.IMPORTE_REC.Value,
			Monedas_iso: p.MONEDAS_ISO
		));
		return UtilidadesFiltros.DameListadoPaginado(pedidos, p_pagina, p_elementos);
	}

	/// <summary>
	/// Asks VERIF_CAB_DOCUM for a numeric verdict on one order header for the request user, passing
	/// "PED" as the document kind, then translates it according to the requested permission.
	/// </summary>
	public IRepositorioDePedidosVenta.VerificacionPedido Verificapedido(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, IRepositorioDePedidosVenta.Permite p_permite)
	{
		decimal? verificacion = null;
		VERIF_CAB_DOCUM(
			Transaccion, 
			p_empgrupo_cod, 
			p_emp_cod, 
			"V", 
			p_ggpedtip_cod, 
			p_n_pedido, 
			"PED", 
			usuario.Ggclipr_cod, 
			usuario.Usrnom_cod, 
			out verificacion
		);
		// Codes 0, 1 and 2 map the same way for both permissions; only 3 differs, giving Permitido
		// for SoloLectura but SinAcceso for Escritura. Example: verdict 3 on an Escritura request
		// returns SinAcceso. Any other code, a null verdict, or a Permite value other than these
		// two throws NotSupportedException.
		return p_permite switch
		{
			IRepositorioDePedidosVenta.Permite.SoloLectura =>
				verificacion switch
				{
					0 => IRepositorioDePedidosVenta.VerificacionPedido.Permitido,
					1 => IRepositorioDePedidosVenta.VerificacionPedido.SinAcceso,
					2 => IRepositorioDePedidosVenta.VerificacionPedido.SoloDatosVisibles,
					3 => IRepositorioDePedidosVenta.VerificacionPedido.Permitido,
					_ => throw new NotSupportedException(),
				},
			IRepositorioDePedidosVenta.Permite.Escritura =>
				verificacion switch
				{
					0 => IRepositorioDePedidosVenta.VerificacionPedido.Permitido,
					1 => IRepositorioDePedidosVenta.VerificacionPedido.SinAcceso,
					2 => IRepositorioDePedidosVenta.VerificacionPedido.SoloDatosVisibles,
					3 => IRepositorioDePedidosVenta.VerificacionPedido.SinAcceso,
					_ => throw new NotSupportedException(),
				},
			_ =>
				throw new NotSupportedException()
		};
	}


	/// <summary>
	/// Checks the order header first with the same permission and only then the line, so a header
	/// verdict of SinAcceso or SoloDatosVisibles is returned unchanged and VERIF_LINEA_DOCUM is not
	/// called.
	/// </summary>
	public IRepositorioDePedidosVenta.VerificacionPedido VerificaLinea(
		string p_empgrupo_cod,
		string p_emp_cod,
		string p_ggpedtip_cod,
		int p_n_pedido,
		int p_n_linea,
		IRepositorioDePedidosVenta.Permite p_permite)
	{
		IRepositorioDePedidosVenta.VerificacionPedido verificaPedido = Verificapedido(p_empgrupo_cod, p_emp_cod, p_ggpedtip_cod, p_n_pedido, p_permite);
		if(verificaPedido != IRepositorioDePedidosVenta.VerificacionPedido.Permitido) return verificaPedido;
		decimal? verificacion = null;
		// The two nulls are positional arguments between the order number and the line number.
		VERIF_LINEA_DOCUM(
			Transaccion,
			p_empgrupo_cod,
			p_emp_cod,
			"V",
			p_ggpedtip_cod,
			p_n_pedido,
			null,
			null,
			p_n_linea,
			"PED",
			usuario.Ggclipr_cod,
			usuario.Usrnom_cod,
			out verificacion
		);
		// Same table as the header check: 3 is Permitido for reading and SinAcceso for writing,
		// and unknown or null codes throw.
		return p_permite switch
		{
			IRepositorioDePedidosVenta.Permite.SoloLectura =>
				verificacion switch
				{
					0 => IRepositorioDePedidosVenta.VerificacionPedido.Permitido,
					1 => IRepositorioDePedidosVenta.VerificacionPedido.SinAcceso,
					2 => IRepositorioDePedidosVenta.VerificacionPedido.SoloDatosVisibles,
					3 => IRepositorioDePedidosVenta.VerificacionPedido.Permitido,
					_ => throw new NotSupportedException(),
				},
			IRepositorioDePedidosVenta.Permite.Escritura =>
				verificacion switch
				{
					0 => IRepositorioDePedidosVenta.VerificacionPedido.Permitido,
					1 => IRepositorioDePedidosVenta.VerificacionPedido.SinAcceso,
					2 => IRepositorioDePedidosVenta.VerificacionPedido.SoloDatosVisibles,
					3 => IRepositorioDePedidosVenta.VerificacionPedido.SinAcceso,
					_ => throw new NotSupportedException(),
				},
			_ =>
				throw new NotSupportedException()
		};
	}

	/// <summary>
	/// Reuses VerificacionPedido to report whether an address of the given type is already on the
	/// order: none gives Permitido, an existing one gives SoloDatosVisibles. The enum becomes text
	/// through ValorEnum and is looked up with DameFichaDeDireccion, so several matches make
	/// SingleOrDefault throw.
	/// </summary>
	public IRepositorioDePedidosVenta.VerificacionPedido VerifExisteDir(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, IDireccionesPedidosVentaCrea.Tipo p_tipo) =>
		DameFichaDeDireccion(p_empgrupo_cod, p_emp_cod, p_ggpedtip_cod, p_n_pedido, p_tipo.ValorEnum()) switch
		{
			null => IRepositorioDePedidosVenta.VerificacionPedido.Permitido,
			_ => IRepositorioDePedidosVenta.VerificacionPedido.SoloDatosVisibles
		};

	/// <summary>
	/// Lists the addresses attached to an order, with "PED" as the document kind and a null after
	/// the order number. Rows map lazily into Direccion records with no .Value reads, so null
	/// columns stay null.
	/// </summary>
	public IEnumerable<IRepositorioDePedidosVenta.Direccion> DameListaDirecciones(
		string p_empgrupo_cod,
		string p_emp_cod,
		string p_ggpedtip_cod,
		int p_n_pedido,
		Condicion p_filtros,
		Ordenacion p_orden,
		int? p_pagina,
		int? p_elementos
	) {
		string opciones = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);
		return DAME_LISTA_DIRDOCUM(
			Transaccion,
			p_empgrupo_cod, 
			p_emp_cod, 
			"V",
			"PED",
			p_ggpedtip_cod, 
			p_n_pedido,
			null,
			idioma.CultureInfo.Name,
			opciones
		).Select(d => new IRepositorioDePedidosVenta.Direccion(
			Tipo :d.TIPO,
			RSocdir_cod: d.RSOCDIR_COD, 
			RSocdir_nom: d.RSOCDIR_NOM, 
			Dir: d.DIR, 
			Cod_postal: d.COD_POSTAL,
			Poblac_cod: d.POBLAC_COD,
			Poblac_nom: d.POBLAC_NOM,
			Provi_cod: d.PROVI_COD,
			Provi_nom: d.PROVI_NOM,
			Paises_cod: d.PAISES_COD,
			Paises_nom: d.PAISES_NOM,
			Telefono: d.TELEFONO,
			Email: d.EMAIL,
			Telefax: d.TELEFAX
		));
	}

	/// <summary>
	/// Fetches one address by type through DameListaDirecciones with a one-element page; the type
	/// text goes through Condicion.Escapa before being quoted in the filter. Returns null when no
	/// address matches, and SingleOrDefault throws if more than one row comes back.
	/// </summary>
	public IRepositorioDePedidosVenta.Direccion DameFichaDeDireccion(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, string p_tipo)
	{
		Condicion filtros = Condicion.Crea("(tipo:'" + Condicion.Escapa(p_tipo) + "')");
		return this.DameListaDirecciones(p_empgrupo_cod, p_emp_cod, p_ggpedtip_cod, p_n_pedido, filtros, null, 1, 1).SingleOrDefault();
	}

	/// <summary>
	/// Lists the lines of an order, mapped lazily into Linea records; N_LIN, C_UNI1, C_SERV1,
	/// PR_PRECIO, PJ_DTOMED, IMPORTE and F_ENTRPREV are read with .Value and throw if null, while
	/// F_DISPONIBLE is copied as it comes.
	/// </summary>
	public IEnumerable<IRepositorioDePedidosVenta.Linea> DameListaLineas(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos)
	{
		string opciones = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);

		return DAME_LINEAS_PED(
			Transaccion,
			p_empgrupo_cod,
			p_emp_cod,
			"V",
			p_ggpedtip_cod,
			p_n_pedido,
			idioma.CultureInfo.Name,
			opciones
		).Select(l => new IRepositorioDePedidosVenta.Linea(
			N_lin: l.N_LIN.Value,
			Gaart_cod: l.GAART_COD,
			Gaart_des: l.GAART_DES,
			Descrip: l.DESCRIP,
			Gaalmnom_cod: l.GAALMNOM_COD,
			Gaalmnom_des: l.GAALMNOM_DES,
			C_uni1: l.C_UNI1.Value,
			C_serv1: l.C_SERV1.Value,
			Gaunitip_uni1: l.GAUNITIP_UNI1,
			Gaunitip_uni1_des: l.GAUNITIP_UNI1_DES,
			Pr_precio: l.PR_PRECIO.Value,
			Pj_dtomed: l.PJ_DTOMED.Value,
			Importe: l.IMPORTE.Value,
			Obser: l.OBSER,
			F_entrprev: l.F_ENTRPREV.Value,
			Hist_sn: l.HIST_SN,
			Disponibilidad: l.DISPONIBILIDAD,
			F_disponible: l.F_DISPONIBLE,
			Monedas_cod: l.MONEDAS_COD,
			Monedas_des: l.MONEDAS_DES,
			Monedas_iso: l.MONEDAS_ISO
		));
	}

	/// <summary>
	/// Reads one line by number with an n_lin filter and a page of one; null when absent, exception
	/// from SingleOrDefault when several rows come back.
	/// </summary>
	public IRepositorioDePedidosVenta.Linea DameFichaLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, int p_n_lin)
	{
		Condicion filtros = Condicion.Crea($"(n_lin:'{p_n_lin}')");
		return this.DameListaLineas(p_empgrupo_cod, p_emp_cod, p_ggpedtip_cod, p_n_pedido, filtros, null, 1, 1).SingleOrDefault();
	}

	/// <summary>
	/// Lists the footer discounts of an order; BASE, PJ_DTO and IMPORTE must be non-null in each
	/// row or .Value throws during enumeration.
	/// </summary>
	public IEnumerable<IRepositorioDePedidosVenta.DesRec> DameListaDescuentos(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos)
	{
		string opciones = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);
		return DAME_DTOS_PIE(
			Transaccion,
			p_empgrupo_cod,  
			p_emp_cod, 
			"V",
			"PED",
			p_ggpedtip_cod, 
			p_n_pedido, 
			null, 
			idioma.CultureInfo.Name,
			opciones
		).Select(d => new IRepositorioDePedidosVenta.DesRec(
			GGdtotip_cod: d.GGDTOTIP_COD,
			GGdtotip_des: d.GGDTOTIP_DES,
			Base: d.BASE.Value,
			Pj_dto: d.PJ_DTO.Value,
			Importe: d.IMPORTE.Value,
			Monedas_cod: d.MONEDAS_COD,
			Monedas_des: d.MONEDAS_DES,
			Monedas_iso: d.MONEDAS_ISO
		));
	}

	/// <summary>
	/// Attaches a new address of the given type to an order and returns the code written to the out
	/// parameter. Arguments go by position in the package's order, which differs from this
	/// method's: population code and name come before the postal code, the business name follows
	/// the culture name, and Email is converted with its explicit string cast.
	/// </summary>
	public string CreaDireccion(
		string p_empgrupo_cod, 
		string p_emp_cod, 
		string p_ggpedtip_cod, 
		int p_n_pedido, 
		IDireccionesPedidosVentaCrea.Tipo p_tipo, 
		string p_rsocdir_nom, 
		string p_Dir, 
		string p_Cod_postal, 
		string p_Poblac_cod, 
		string p_Poblac_nom, 
		string p_Provi_cod, 
		string p_Paises_cod, 
		string p_Telefono, 
		Email p_Email, 
		string p_Telefax
	)
	{
		string? pRsocdir_cod;
		CREA_ASOC_DIRDOC(
			Transaccion, 
			p_empgrupo_cod, 
			p_emp_cod, 
			"V", 
			"PED", 
			p_ggpedtip_cod, 
			p_n_pedido, 
			p_tipo.ValorEnum(), 
			p_Dir, 
			p_Poblac_cod, 
			p_Poblac_nom, 
			p_Cod_postal, 
			p_Provi_cod, 
			p_Paises_cod, 
			p_Telefono, 
			(string)p_Email, 
			p_Telefax, 
			idioma.CultureInfo.Name, 
			p_rsocdir_nom,
			out pRsocdir_cod
		);
		// Declared string?, so the returned code can be null if the package writes none.
		return pRsocdir_cod;
	}

	/// <summary>
	/// Applies a JSON Patch to an order address. Each listed path is extracted into a value, an
	/// error and a flag sent as "S" when hayValor is true and "N" otherwise, and all three go to
	/// the package per field; operations on other paths are not passed on.
	/// </summary>
	public void ActualizaDireccion(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, string p_tipo, JsonPatchOperacion[] p_valores) 
	{
		var peticion_rsocdir_cod = JsonPatch.Extrae<string>(p_valores, "/rsocdir_cod");
		var peticion_dir = JsonPatch.Extrae<string>(p_valores, "/dir");
		var peticion_cod_postal = JsonPatch.Extrae<string>(p_valores, "/cod_postal");
		var peticion_poblac_cod = JsonPatch.Extrae<string>(p_valores, "/poblac_cod");
		var peticion_poblac_nom = JsonPatch.Extrae<string>(p_valores, "/poblac_nom");
		var peticion_provi_cod = JsonPatch.Extrae<string>(p_valores, "/provi_cod");
		var peticion_paises_cod = JsonPatch.Extrae<string>(p_valores, "/paises_cod");
		var peticion_telefono = JsonPatch.Extrae<string>(p_valores, "/telefono");
		var peticion_email = JsonPatch.Extrae<string>(p_valores, "/email");
		var peticion_telefax = JsonPatch.Extrae<string>(p_valores, "/telefax");

		// Called through its full class name; the address type arrives here as plain text, unlike
		// CreaDireccion, which takes the enum.
		Dalrazo.Bd.Cs_b2x_pkg.MODIFICA_DIRPED(
			Transaccion, 
			p_empgrupo_cod, 
			p_emp_cod, 
			"V", 
			p_ggpedtip_cod, 
			p_n_pedido, 
			p_tipo, 
			idioma.CultureInfo.Name,
			peticion_rsocdir_cod.valor,
			peticion_rsocdir_cod.error,
			peticion_rsocdir_cod.hayValor ? "S" : "N",
			peticion_dir.valor,
			peticion_dir.error,
			peticion_dir.hayValor ? "S" : "N",
			peticion_cod_postal.valor,
			peticion_cod_postal.error,
			peticion_cod_postal.hayValor ? "S" : "N",
			peticion_poblac_cod.valor,
			peticion_poblac_cod.error,
			peticion_poblac_cod.hayValor ? "S" : "N",
			peticion_poblac_nom.valor,
			peticion_poblac_nom.error,
			peticion_poblac_nom.hayValor ? "S" : "N",
			peticion_provi_cod.valor,
			peticion_provi_cod.error,
			peticion_provi_cod.hayValor ? "S" : "N",
			peticion_paises_cod.valor,
			peticion_paises_cod.error,
			peticion_paises_cod.hayValor ? "S" : "N",
			peticion_telefono.valor,
			peticion_telefono.error,
			peticion_telefono.hayValor ? "S" : "N",
			peticion_email.valor,
			peticion_email.error,
			peticion_email.hayValor ? "S" : "N",
			peticion_telefax.valor,
			peticion_telefax.error,
			peticion_telefax.hayValor ? "S" : "N"
		);
	}

	/// <summary>
	/// Same patch scheme as ActualizaDireccion, limited to the paths /ggestado_cod, /ggmenvio_cod,
	/// /portpag, /atte, /su_ref_ped and /comentario.
	/// </summary>
	public void ActualizaPedido(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, JsonPatchOperacion[] p_valores) 
	{
		var peticion_ggestado_cod = JsonPatch.Extrae<string>(p_valores, "/ggestado_cod");
		var peticion_ggmenvio_cod = JsonPatch.Extrae<string>(p_valores, "/ggmenvio_cod");
		var peticion_portpag = JsonPatch.Extrae<string>(p_valores, "/portpag");
		var peticion_atte = JsonPatch.Extrae<string>(p_valores, "/atte");
		var peticion_su_ref_ped = JsonPatch.Extrae<string>(p_valores, "/su_ref_ped");
		var peticion_comentario = JsonPatch.Extrae<string>(p_valores, "/comentario");

		MODIFICA_PEDCAB(
			Transaccion,
			p_empgrupo_cod,
			p_emp_cod,
			"V",
			p_ggpedtip_cod,
			p_n_pedido,
			idioma.CultureInfo.Name,
			peticion_ggestado_cod.valor,
			peticion_ggestado_cod.error,
			peticion_ggestado_cod.hayValor ? "S" : "N",
			peticion_ggmenvio_cod.valor,
			peticion_ggmenvio_cod.error,
			peticion_ggmenvio_cod.hayValor ? "S" : "N",
			peticion_portpag.valor,
			peticion_portpag.error,
			peticion_portpag.hayValor ? "S" : "N",
			peticion_atte.valor,
			peticion_atte.error,
			peticion_atte.hayValor ? "S" : "N",
			peticion_su_ref_ped.valor,
			peticion_su_ref_ped.error,
			peticion_su_ref_ped.hayValor ? "S" : "N",
			peticion_comentario.valor,
			peticion_comentario.error,
			peticion_comentario.hayValor ? "S" : "N"
		);
	}

	/// <summary>
	/// Runs CREMOD_GGPEDLIN for the given line and returns its out values (warning and error
	/// messages plus the date, c_uni1, pr_precio, motivo and description it returns) as a
	/// LineaDeValidacion that carries the given line number. The campo enum is upper-cased after
	/// ValorEnum.
	/// </summary>
	public IRepositorioDePedidosVenta.LineaDeValidacion ActualizaLineaValidacion(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, int? p_n_lin, IValidacionesActualizaLineaPedidoVenta.Campo p_campo, string p_gaart_cod, string p_descrip, DateTime? p_f_entrprev, decimal? p_c_uni1, decimal? p_pr_precio)
	{
		CREMOD_GGPEDLIN(
			Transaccion, 
			p_empgrupo_cod, 
			p_emp_cod, 
			"V", 
			p_ggpedtip_cod, 
			p_n_pedido, 
			p_n_lin, 
			idioma.CultureInfo.Name, 
			p_gaart_cod, 
			p_f_entrprev, 
			p_c_uni1, 
			p_pr_precio, 
			p_campo.ValorEnum().ToUpper(), 
			out string msgWARNING, 
			out string msgERROR, 
			out DateTime? f_entrPrev, 
			out decimal? c_uni1, 
			out decimal? pr_precio, 
			out string motivo, 
			out string descrip
		);
		return new IRepositorioDePedidosVenta.LineaDeValidacion(
			n_lin: p_n_lin,
			msgWarning: msgWARNING, 
			msgError: msgERROR, 
			pr_precio: pr_precio, 
			c_uni1: c_uni1,
			F_entrPrev: f_entrPrev, 
			descrip: descrip,
			motivo: motivo
		);
	}

	/// <summary>
	/// Same package call with a null line number and non-nullable c_uni1 and pr_precio, so the
	/// result's n_lin is always null.
	/// </summary>
	public IRepositorioDePedidosVenta.LineaDeValidacion DameLineaValidacion(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, IValidacionesCreaLineaPedidoVenta.Campo p_campo, string p_gaart_cod, string p_descrip, DateTime? p_f_entrprev, decimal p_c_uni1, decimal p_pr_precio)
	{
		CREMOD_GGPEDLIN(
			Transaccion, 
			p_empgrupo_cod, 
			p_emp_cod, 
			"V", 
			p_ggpedtip_cod, 
			p_n_pedido, 
			null, 
			idioma.CultureInfo.Name, 
			p_gaart_cod, 
			p_f_entrprev, 
			p_c_uni1, 
			p_pr_precio, 
			p_campo.ValorEnum().ToUpper(), 
			out string msgWARNING, 
			out string msgERROR, 
			out DateTime? f_entrPrev, 
			out decimal? c_uni1, 
			out decimal? pr_precio, 
			out string motivo, 
			out string descrip
		);
		return new IRepositorioDePedidosVenta.LineaDeValidacion(null, msgWarning: msgWARNING, msgError: msgERROR, pr_precio: pr_precio, c_uni1: c_uni1, F_entrPrev: f_entrPrev, descrip: descrip, motivo: motivo);
	}

	/// <summary>
	/// Patches one line. Extraction is typed per path (decimal? for /c_uni1, /pr_precio and
	/// /pj_dtomed, DateTime? for /f_entrprev), and the triples follow the package's order rather
	/// than the extraction order: f_entrprev comes right after descrip, and gaalmnom_cod and
	/// pj_dtomed come last.
	/// </summary>
	public void ActualizaLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, int p_n_lin, JsonPatchOperacion[] p_peticion)
	{
		var peticion_motivo = JsonPatch.Extrae<string>(p_peticion, "/motivo");
		var peticion_gaart_cod = JsonPatch.Extrae<string>(p_peticion, "/gaart_cod");
		var peticion_descrip = JsonPatch.Extrae<string>(p_peticion, "/descrip");
		var peticion_gaalmnom_cod = JsonPatch.Extrae<string>(p_peticion, "/gaalmnom_cod");
		var peticion_c_uni1 = JsonPatch.Extrae<decimal?>(p_peticion, "/c_uni1");
		var peticion_pr_precio = JsonPatch.Extrae<decimal?>(p_peticion, "/pr_precio");
		var peticion_pj_dtomed = JsonPatch.Extrae<decimal?>(p_peticion, "/pj_dtomed");
		var peticion_f_entrprev = JsonPatch.Extrae<DateTime?>(p_peticion, "/f_entrprev");

		MODIFICA_GGPEDLIN(
			Transaccion, 
			p_empgrupo_cod, 
			p_emp_cod, 
			"V", 
			p_ggpedtip_cod, 
			p_n_pedido, 
			p_n_lin, 
			idioma.CultureInfo.Name,
			peticion_motivo.valor,
			peticion_motivo.error,
			peticion_motivo.hayValor ? "S" : "N",
			peticion_gaart_cod.valor,
			peticion_gaart_cod.error,
			peticion_gaart_cod.hayValor ? "S" : "N",
			peticion_descrip.valor,
			peticion_descrip.error,
			peticion_descrip.hayValor ? "S" : "N",
			peticion_f_entrprev.valor,
			peticion_f_entrprev.error,
			peticion_f_entrprev.hayValor ? "S" : "N",
			peticion_c_uni1.valor,
			peticion_c_uni1.error,
			peticion_c_uni1.hayValor ? "S" : "N",
			peticion_pr_precio.valor,
			peticion_pr_precio.error,
			peticion_pr_precio.hayValor ? "S" : "N", 
			peticion_gaalmnom_cod.valor,
			peticion_gaalmnom_cod.error,
			peticion_gaalmnom_cod.hayValor ? "S" : "N",
			peticion_pj_dtomed.valor,
			peticion_pj_dtomed.error,
			peticion_pj_dtomed.hayValor ? "S" : "N"
		);
	}

	public void BorraLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, int p_n_lin) =>
		BORRA_GGPEDLIN(Transaccion, p_empgrupo_cod, p_emp_cod, "V", p_ggpedtip_cod, p_n_pedido, p_n_lin, idioma.CultureInfo.Name);

	/// <summary>
	/// Adds a line to an existing order with CREA_GGPEDLIN and returns the number from its out
	/// value; .Value throws if none comes back. Lines of an order built by CreaPedido go through
	/// CREA_PEDLIN instead.
	/// </summary>
	public int CreaLinea(
		string p_empgrupo_cod, 
		string p_emp_cod, 
		string p_ggpedtip_cod, 
		int p_n_pedido, 
		string p_gaart_cod, 
		string p_descrip, 
		string p_gaalmnom_cod, 
		decimal p_c_uni1, 
		decimal? p_pr_precio, 
		decimal? p_pj_dtomed, 
		DateTime? p_f_entrprev,
		string p_motivo)
	{
			CREA_GGPEDLIN(
				Transaccion, 
				p_empgrupo_cod, 
				p_emp_cod, 
				"V", 
				p_ggpedtip_cod, 
				p_n_pedido, 
				idioma.CultureInfo.Name,
				p_gaart_cod, 
				p_descrip, 
				p_gaalmnom_cod, 
				p_c_uni1, 
				p_pr_precio, 
				p_pj_dtomed, 
				p_f_entrprev, 
				p_motivo, 
				out int? n_lin
			);
		return n_lin.Value;
	}

	/// <summary>
	/// Copies an order to client p_ggclipr_cod with date p_f_ped, then reads the copy using the
	/// type code and number from the package's out values rather than the arguments; n_pedido.Value
	/// throws if no number comes back.
	/// </summary>
	public IRepositorioDePedidosVenta.Pedido CopiaPedido(
		string p_empgrupo_cod,
		string p_emp_cod,
		string p_ggpedtip_cod,
		int p_n_pedido,
		int p_ggclipr_cod,
		DateTime p_f_ped,
		IPedidosVentaCopia.RecalculaPreciosYDescuentos p_recalcula
	) {
		// Mapped before the database call, so an unlisted enum value throws NotSupportedException
		// without touching data: SiRecalcula sends "RECALCULA", NoRecalcula sends "FIJA".
		string recalcula = p_recalcula switch 
		{
			IPedidosVentaCopia.RecalculaPreciosYDescuentos.SiRecalcula => "RECALCULA",
			IPedidosVentaCopia.RecalculaPreciosYDescuentos.NoRecalcula => "FIJA",
			_ => throw new NotSupportedException()
		};
		COPIA_PEDIDO(
			Transaccion,
			p_empgrupo_cod,
			p_emp_cod,
			"V",
			p_ggpedtip_cod,
			p_n_pedido,
			p_ggclipr_cod,
			p_f_ped,
			recalcula,
			idioma.CultureInfo.Name,
			out string ggpedtip_cod,
			out int? n_pedido
		);
		return DameFichaPedido(p_empgrupo_cod, p_emp_cod, ggpedtip_cod, n_pedido.Value);
	}

	public void BorraPedido(
		string p_empgrupo_cod,
		string p_emp_cod,
		string p_ggpedtip_cod,
		int p_n_pedido)
	{
		BORRA_PEDIDO(Transaccion, p_empgrupo_cod, p_emp_cod, "V", p_ggpedtip_cod, p_n_pedido, idioma.CultureInfo.Name);
	}

	/// <summary>
	/// Builds a new order in three stages on the same transaction: IniciaCreaPedido resolves
	/// addresses, creates the header and yields the order number; each line is added in array
	/// order; FinalizaCreaPedido runs before the order is read back. An empty p_lineas gives a
	/// finalized order with no lines, while a null one throws in the foreach after the header
	/// already exists.
	/// </summary>
	public IRepositorioDePedidosVenta.Pedido CreaPedido(
		string p_empgrupo_cod,
		string p_emp_cod,
		string p_ggpedtip_cod,
		int p_ggclipr_cod,
		DateTime? p_f_pedido,
		string p_ggestado_cod,
		string p_ggmenvio_cod,
		string p_portpag,
		string p_atte,
		string p_su_ref_ped,
		string p_comentario,
		IRepositorioDePedidosVenta.PedidoDireccion p_dirEnv,
		IRepositorioDePedidosVenta.PedidoDireccion p_dirFac,
		IRepositorioDePedidosVenta.LineaDeNuevoPedido[] p_lineas
	)
	{
		int n_pedido = this.IniciaCreaPedido(
			p_empgrupo_cod,
			p_emp_cod,
			p_ggpedtip_cod,
			p_ggclipr_cod,
			p_f_pedido,
			p_ggestado_cod,
			p_ggmenvio_cod,
			p_portpag,
			p_atte,
			p_su_ref_ped,
			p_comentario,
			p_dirEnv,
			p_dirFac
		);
		// The line numbers returned by CreaLineaPedidoNuevo are discarded.
		foreach(var linea in p_lineas)
			CreaLineaPedidoNuevo(
				p_empgrupo_cod,
				p_emp_cod,
				p_ggpedtip_cod,
				n_pedido,
				linea.Gaart_cod,
				linea.Descrip,
				linea.Gaalmnom_cod,
				linea.C_uni1,
				linea.Pr_precio,
				linea.Pj_dtomed,
				linea.F_entrprev,
				linea.Motivo
			);
		// Runs once, after every line has been added.
		this.FinalizaCreaPedido(p_empgrupo_cod, p_emp_cod, p_ggpedtip_cod, n_pedido);
		return DameFichaPedido(p_empgrupo_cod, p_emp_cod, p_ggpedtip_cod, n_pedido);
	}

	/// <summary>
	/// Resolves the ENV and FAC addresses and then creates the header. For each, a null address
	/// sends a null code, an address with a code reuses it as is, and one without a code is first
	/// created under the client with CREA_DIRDOC, which writes the new code through ref.
	/// </summary>
	int IniciaCreaPedido(
		string p_empgrupo_cod,
		string p_emp_cod,
		string p_ggpedtip_cod,
		int p_ggclipr_cod,
		DateTime? p_f_pedido,
		string p_ggestado_cod,
		string p_ggmenvio_cod,
		string p_portpag,
		string p_atte,
		string p_su_ref_ped,
		string p_comentario,
		IRepositorioDePedidosVenta.PedidoDireccion p_dirEnv,
		IRepositorioDePedidosVenta.PedidoDireccion p_dirFac
	) {
		// Starts null so that a null p_dirEnv leaves the header without this code; the same holds
		// for the FAC code below.
		string? rsocdir_cod_env = null;
		if(p_dirEnv != null)
		{
			// Null and empty codes both count as missing, so an empty string leads to creation
			// instead of being sent as a code.
			if(string.IsNullOrEmpty(p_dirEnv.Rsocdir_cod))
			{
				// Takes the group and client codes but not the company code; the nullable Email is
				// converted to text only when it has a value, otherwise null is sent.
				CREA_DIRDOC(
					Transaccion,
					p_empgrupo_cod,
					"V",
					p_ggclipr_cod,
					"ENV",
					p_dirEnv.Rsocdir_nom,
					p_dirEnv.Dir,
					p_dirEnv.Poblac_cod,
					p_dirEnv.Poblac_nom,
					p_dirEnv.Cod_postal,
					p_dirEnv.Provi_cod,
					p_dirEnv.Paises_cod,
					p_dirEnv.Telefono,
					p_dirEnv.Email.HasValue ? (string)p_dirEnv.Email.Value : null,
					p_dirEnv.Telefax,
					idioma.CultureInfo.Name,
					ref rsocdir_cod_env
				);
			}
			else
			{
				rsocdir_cod_env = p_dirEnv.Rsocdir_cod;
			}
		}
		string? rsocdir_cod_fac = null;
		if(p_dirFac != null)
		{
			if(string.IsNullOrEmpty(p_dirFac.Rsocdir_cod))
			{
				CREA_DIRDOC(
					Transaccion,
					p_empgrupo_cod,
					"V",
					p_ggclipr_cod,
					"FAC",
					p_dirFac.Rsocdir_nom,
					p_dirFac.Dir,
					p_dirFac.Poblac_cod,
					p_dirFac.Poblac_nom,
					p_dirFac.Cod_postal,
					p_dirFac.Provi_cod,
					p_dirFac.Paises_cod,
					p_dirFac.Telefono,
					p_dirFac.Email.HasValue ? (string)p_dirFac.Email.Value : null,
					p_dirFac.Telefax,
					idioma.CultureInfo.Name,
					ref rsocdir_cod_fac
				);
			}
			else
			{
				rsocdir_cod_fac = p_dirFac.Rsocdir_cod;
			}
		}
		// Receives the two resolved codes, each possibly null, the request user code and
		// p_f_pedido, which may be null; the out order number must be present or .Value throws.
		CREA_PEDCAB(
			Transaccion,
			p_empgrupo_cod,
			p_emp_cod,
			"V",
			p_ggpedtip_cod,
			p_f_pedido,
			p_ggclipr_cod,
			p_ggestado_cod,
			p_ggmenvio_cod,
			p_portpag,
			p_atte,
			p_su_ref_ped,
			p_comentario,
			idioma.CultureInfo.Name,
			usuario.Usrnom_cod,
			rsocdir_cod_env,
			rsocdir_cod_fac,
			out int? n_pedido
		);
		return n_pedido.Value;
	}

	/// <summary>
	/// Adds one line to an order still being created and returns the number from CREA_PEDLIN's out
	/// value.
	/// </summary>
	int CreaLineaPedidoNuevo(
		string p_empgrupo_cod,
		string p_emp_cod,
		string p_ggpedtip_cod,
		int p_n_pedido,
		string p_gaart_cod,
		string p_descrip,
		string p_gaalmnom_cod,
		decimal p_c_uni1,
		decimal? p_pr_precio,
		decimal? p_pj_dtomed,
		DateTime? p_f_entrprev,
		string p_motivo
	)
	{
		CREA_PEDLIN(
			Transaccion,
			p_empgrupo_cod,
			p_emp_cod,
			"V",
			p_ggpedtip_cod,
			p_n_pedido,
			p_gaart_cod,
			p_descrip,
			p_gaalmnom_cod,
			p_c_uni1,
			p_pr_precio,
			p_pj_dtomed,
			p_f_entrprev,
			idioma.CultureInfo.Name,
			p_motivo,
			out int? n_linea
		);
		return n_linea.Value;
	}

	/// <summary>
	/// Calls FINALIZA_PEDIDO with only the order key; CreaPedido calls it after the header and all
	/// lines exist.
	/// </summary>
	void FinalizaCreaPedido(
		string p_empgrupo_cod,
		string p_emp_cod,
		string p_ggpedtip_cod,
		int p_n_pedido
	) {
		FINALIZA_PEDIDO(
			Transaccion,
			p_empgrupo_cod,
			p_emp_cod,
			"V",
			p_ggpedtip_cod,
			p_n_pedido,
			idioma.CultureInfo.Name
		);
	}

	/// <summary>
	/// Surcharge counterpart of DameListaDescuentos: same arguments and the same DesRec mapping, so
	/// surcharge rows land in the GGdtotip and Pj_dto fields, and BASE, PJ_DTO and IMPORTE must be
	/// non-null.
	/// </summary>
	public IEnumerable<IRepositorioDePedidosVenta.DesRec> DameListaRegargos(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos)
	{
		string opciones = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);
		return DAME_REC_PIE(
			Transaccion,
			p_empgrupo_cod,
			p_emp_cod,
			"V",
			"PED",
			p_ggpedtip_cod,
			p_n_pedido,
			null,
			idioma.CultureInfo.Name,
			opciones
		).Select(d => new IRepositorioDePedidosVenta.DesRec(
			GGdtotip_cod: d.GGDTOTIP_COD,
			GGdtotip_des: d.GGDTOTIP_DES,
			Base: d.BASE.Value,
			Pj_dto: d.PJ_DTO.Value,
			Importe: d.IMPORTE.Value,
			Monedas_cod: d.MONEDAS_COD,
			Monedas_des: d.MONEDAS_DES,
			Monedas_iso: d.MONEDAS_ISO
		));
	}

	/// <summary>
	/// Reads default header data for a new order of client p_ggclipr_cod, sending no options string
	/// or culture name. Ggclipr_des is filled from GGCLIPR_NOM; returns null when no row comes
	/// back, and throws if several rows do or if F_PED is null.
	/// </summary>
	public IRepositorioDePedidosVenta.PedidosCargaInicial CargaInicial(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod)
	{
		return DAME_PEDCAB_DATOS_DEF(
			Transaccion,
			p_empgrupo_cod,
			p_emp_cod, 
			"V", 
			p_ggclipr_cod
		).Select(p => new IRepositorioDePedidosVenta.PedidosCargaInicial(
			Ggpedtip_cod: p.GGPEDTIP_COD,
			Ggpedtip_des: p.GGPEDTIP_DES,
			Ggclipr_des: p.GGCLIPR_NOM,
			F_ped: p.F_PED.Value,
			RSocdir_env: p.RSOCDIR_ENV,
			RSocdir_fac: p.RSOCDIR_FAC,
			Ggestado_cod: p.GGESTADO_COD,
			Ggestado_des: p.GGESTADO_DES,
			Monedas_cod: p.MONEDAS_COD,
			Monedas_des: p.MONEDAS_DES,
			Monedas_iso: p.MONEDAS_ISO
		)).SingleOrDefault();
	}
}
