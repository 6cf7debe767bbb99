/*
 * Declares what a store of sales orders gives the use cases: read records for an order, its
 * addresses, lines and discount or surcharge rows, input records for a new order, and the calls
 * that read, check, create, patch, copy and delete them. Every call declared here is keyed by
 * p_empgrupo_cod and p_emp_cod, and those on one existing order add p_ggpedtip_cod and p_n_pedido;
 * line calls add a line number and address calls a type. Listing calls take the same filter,
 * order, page and size as LlamadasDalrazo.OpcionesListado. Changes arrive as JSON patch
 * operations, which JsonPatch.Extrae reads path by path.
 */
using Dalrazo.Filtros;
using Dalrazo.Jsons.Modelos;
using Dalrazo.Utilidades;
using Dalrazo.Api.Abstracciones.B2B.CasosDeUso.PedidosVenta;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

/// <summary>
/// Sales orders: headers, lines, addresses and footer, with the line and document checks inherited.
/// </summary>
public interface IRepositorioDePedidosVenta : IRepositorioDeDocumentos
{
    /// <summary>
    /// The access a check is made for, passed to Verificapedido and VerificaLinea.
    /// </summary>
    public enum Permite { SoloLectura, Escritura }

    /// <summary>
    /// The answer of Verificapedido, VerificaLinea and VerifExisteDir; a switch on it needs a
    /// branch for each of its three values.
    /// </summary>
    public enum VerificacionPedido { Permitido, SinAcceso, SoloDatosVisibles }

    /// <summary>
    /// An order header as read back, with amounts as decimals and the currency given as code,
    /// description and ISO code. DameFichaPedido, DameListaPedidos, CopiaPedido and CreaPedido all
    /// return this shape, so a copied or new order comes back just like a read one.
    /// </summary>
    public record Pedido(string? Ggpedtip_cod, string? Ggpedtip_des, int N_pedido, int Ggclipr_cod, string? Ggclipr_nom, int? Gvagente_cod,
        string? Gvagente_des, DateTime F_ped, string? Ggestado_cod, string? Ggestado_des, string? Rsocial_cod, string? Rsocial_nom,
        string? Ggmenvio_cod, string? Ggmenvio_des, string? Portpag, string? Atte, string? Monedas_cod, string? Monedas_des,
        decimal Importe_lineas, decimal Importe_dto, decimal Importe_impu, decimal Importe_total, string? Hist_sn, string? Su_ref_ped,
        string? Clasifcli1, string? Clasifcli2, string? Clasifcli3, string? Comentario, decimal Importe_rec, string? Monedas_iso);

    /// <summary>
    /// One address of an order, told apart by Tipo; DameFichaDeDireccion and ActualizaDireccion
    /// take that text as p_tipo, while CreaDireccion and VerifExisteDir take an
    /// IDireccionesPedidosVentaCrea.Tipo instead.
    /// </summary>
    public record Direccion(string? Tipo, string? RSocdir_cod, string? RSocdir_nom, string? Dir, string? Cod_postal, string? Poblac_cod,
        string? Poblac_nom, string? Provi_cod, string? Provi_nom, string? Paises_cod, string? Paises_nom, string? Telefono, string? Email,
        string? Telefax);

    /// <summary>
    /// One line as read, numbered by N_lin, the number DameFichaLinea, ActualizaLinea and
    /// BorraLinea take. F_entrprev always holds a date here, while F_disponible may be null.
    /// </summary>
    public record Linea(int N_lin, string? Gaart_cod, string? Gaart_des, string? Descrip, string? Gaalmnom_cod, string? Gaalmnom_des,
        decimal C_uni1, decimal C_serv1, string? Gaunitip_uni1, string? Gaunitip_uni1_des, decimal Pr_precio, decimal Pj_dtomed, decimal Importe,
        string? Obser, DateTime F_entrprev, string? Hist_sn, string? Disponibilidad, DateTime? F_disponible, string? Monedas_cod,
        string? Monedas_des, string? Monedas_iso);

    /// <summary>
    /// A discount or surcharge row with a Base, Pj_dto and Importe; DameListaDescuentos and
    /// DameListaRegargos both return it.
    /// </summary>
    public record DesRec(string? GGdtotip_cod, string? GGdtotip_des, decimal Base, decimal Pj_dto, decimal Importe, string? Monedas_cod,
        string? Monedas_des, string? Monedas_iso);

    /// <summary>
    /// The answer of a line check: a warning text, an error text and the values the check gives
    /// back for price, quantity, date, description and reason. Every field is nullable, so an
    /// absent message or value comes as null.
    /// </summary>
    public record LineaDeValidacion(int? n_lin, string? msgWarning, string? msgError, decimal? pr_precio, decimal? c_uni1, DateTime? F_entrPrev,
        string? descrip, string? motivo);

    /// <summary>
    /// The shape of p_dirEnv and p_dirFac of CreaPedido; unlike the read Direccion, Email is a
    /// typed Email rather than a string, and there is no Provi_nom or Paises_nom.
    /// </summary>
    public record PedidoDireccion(string? Rsocdir_cod, string? Rsocdir_nom, string? Dir, string? Poblac_cod, string? Poblac_nom, string? Cod_postal,
        string? Provi_cod, string? Paises_cod, string? Telefono, Email? Email, string? Telefax);

    /// <summary>
    /// One entry of p_lineas for CreaPedido, with the same values CreaLinea takes: Gaart_cod,
    /// Descrip, Gaalmnom_cod, C_uni1 and Motivo are non-nullable, while Pr_precio, Pj_dtomed and
    /// F_entrprev may be null.
    /// </summary>
    public record LineaDeNuevoPedido(string Gaart_cod, string Descrip, string Gaalmnom_cod, decimal C_uni1, decimal? Pr_precio, decimal? Pj_dtomed,
        DateTime? F_entrprev, string Motivo);

    /// <summary>
    /// Returned by CargaInicial, which is keyed by a p_ggclipr_cod rather than by an order, so it
    /// carries no order number.
    /// </summary>
    public record PedidosCargaInicial(string? Ggpedtip_cod, string? Ggpedtip_des, string? Ggclipr_des, DateTime F_ped, string? RSocdir_env,
        string? RSocdir_fac, string? Ggestado_cod, string? Ggestado_des, string? Monedas_cod, string? Monedas_des, string? Monedas_iso);

    Pedido DameFichaPedido(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido);

    /// <summary>
    /// Lists headers across the company, not within one order type; the ListadoPaginado keeps the
    /// page and size asked, both null when no paging was asked.
    /// </summary>
    ListadoPaginado<Pedido> DameListaPedidos(string p_empgrupo_cod, string p_emp_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    /// <summary>
    /// Checks one order for the given Permite level; VerificaLinea does the same for one line of
    /// it.
    /// </summary>
    VerificacionPedido Verificapedido(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, Permite p_permite);

    VerificacionPedido VerificaLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, int p_n_linea, Permite p_permite);

    /// <summary>
    /// Unlike the other two checks it takes no Permite, and names the address by the same Tipo type
    /// CreaDireccion takes.
    /// </summary>
    VerificacionPedido VerifExisteDir(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, IDireccionesPedidosVentaCrea.Tipo p_tipo);

    /// <summary>
    /// Returns a plain sequence, so unlike DameListaPedidos no page or size comes back with the
    /// rows.
    /// </summary>
    IEnumerable<Direccion> DameListaDirecciones(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    /// <summary>
    /// Takes the address type as text, the same text as Direccion.Tipo.
    /// </summary>
    Direccion DameFichaDeDireccion(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, string p_tipo);

    IEnumerable<Linea> DameListaLineas(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    Linea DameFichaLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, int p_n_lin);

    IEnumerable<DesRec> DameListaDescuentos(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    /// <summary>
    /// No address code is passed in; the returned string is the only value the caller gets back
    /// from the creation.
    /// </summary>
    string CreaDireccion(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, IDireccionesPedidosVentaCrea.Tipo p_tipo, string p_rsocdir_nom, string p_Dir,
        string p_Cod_postal, string p_Poblac_cod, string p_Poblac_nom, string p_Provi_cod, string p_Paises_cod, string p_Telefono, Email p_Email, string p_Telefax);

    void ActualizaDireccion(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, string p_tipo, JsonPatchOperacion[] p_valores);

    /// <summary>
    /// Each path of p_valores can be read with JsonPatch.Extrae, which takes the last add, replace
    /// or remove on that path and the first test on it.
    /// </summary>
    void ActualizaPedido(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, JsonPatchOperacion[] p_valores);

    /// <summary>
    /// p_n_lin, p_c_uni1 and p_pr_precio are nullable here, whereas DameLineaValidacion takes no
    /// line number and requires quantity and price; both report through LineaDeValidacion.
    /// </summary>
    LineaDeValidacion ActualizaLineaValidacion(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, int? p_n_lin, IValidacionesActualizaLineaPedidoVenta.Campo p_campo,
        string p_gaart_cod, string p_descrip, DateTime? p_f_entrprev, decimal? p_c_uni1, decimal? p_pr_precio);

    LineaDeValidacion DameLineaValidacion(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, IValidacionesCreaLineaPedidoVenta.Campo p_campo, string p_gaart_cod,
        string p_descrip, DateTime? p_f_entrprev, decimal p_c_uni1, decimal p_pr_precio);

    void ActualizaLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, int p_n_lin, JsonPatchOperacion[] p_peticion);

    void BorraLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, int p_n_lin);

    /// <summary>
    /// Takes the same values as one LineaDeNuevoPedido, with the same fields allowed to be null.
    /// </summary>
    int CreaLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, string p_gaart_cod, string p_descrip, string p_gaalmnom_cod,
        decimal p_c_uni1, decimal? p_pr_precio, decimal? p_pj_dtomed, DateTime? p_f_entrprev, string p_motivo);

    /// <summary>
    /// Copies one order under p_ggclipr_cod and p_f_ped, with p_recalcula choosing an
    /// IPedidosVentaCopia.RecalculaPreciosYDescuentos value, and returns a Pedido.
    /// </summary>
    Pedido CopiaPedido(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, int p_ggclipr_cod, DateTime p_f_ped, IPedidosVentaCopia.RecalculaPreciosYDescuentos p_recalcula);

    void BorraPedido(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido);

    /// <summary>
    /// Creates an order with both addresses and every line in one call; p_f_pedido may be null, and
    /// the returned Pedido carries the N_pedido the caller did not give.
    /// </summary>
    Pedido CreaPedido(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_ggclipr_cod, DateTime? p_f_pedido, string p_ggestado_cod,
        string p_ggmenvio_cod, string p_portpag, string p_atte, string p_su_ref_ped, string p_comentario, PedidoDireccion p_dirEnv, PedidoDireccion p_dirFac,
        LineaDeNuevoPedido[] p_lineas);

    IEnumerable<DesRec> DameListaRegargos(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    PedidosCargaInicial CargaInicial(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod);
}
