/*
 * Declares a per-user cart keyed by group, company and IdUsuario. Callers can read the cart, list
 * and change its items, empty it, or confirm it, which returns an order reference.
 */
using Dalrazo.Filtros;
using Dalrazo.Jsons.Modelos;
using Dalrazo.Modelos;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeCarritos
{
    /// <summary>
    /// Cart totals together with its payment condition and commercial discount code.
    /// </summary>
    public record Carrito(string? Cpago_cod, string? Cpago_des, decimal Importe, decimal Imp_portes, decimal Desc_pon, decimal Imp_dto, string? Dtocom_cod, decimal Dtocom_des);

    public record Item(int N_item, string? Gaart_cod, string? Gaart_des, string? Descrip, decimal C_uni1, string? Gaunitip_uni1, string? Gaunitip_uni1_des, decimal Pr_precio, decimal? Pj_dtomed, decimal Importe, DateTime? F_entrprev, decimal Pr_neto, string? Monedas_cod, string? Monedas_des, string? Monedas_iso);

    public record Pedido(string Ref_externa, int Doc_srv);

    void VaciaCarrito(string p_empgrupo_cod, string p_emp_cod, IdUsuario p_id);

    Carrito DameCarrito(string p_empgrupo_cod, string p_emp_cod, IdUsuario p_id);

    IEnumerable<Item> DameListaItems(string p_empgrupo_cod, string p_emp_cod, IdUsuario p_id, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    Item DameFichaItem(string p_empgrupo_cod, string p_emp_cod, IdUsuario p_id, int N_item);

    /// <summary>
    /// Takes an article code and a first quantity, and returns an int.
    /// </summary>
    int CreaCarrito(string p_empgrupo_cod, string p_emp_cod, IdUsuario p_id, string p_gaart_cod, decimal p_c_uni1);

    /// <summary>
    /// Item changes arrive as an array of JSON Patch operations rather than as typed fields.
    /// </summary>
    void ActualizaItemCarrito(string p_empgrupo_cod, string p_emp_cod, IdUsuario p_id, int p_n_item, JsonPatchOperacion[] p_peticion);

    void BorraItemCarrito(string p_empgrupo_cod, string p_emp_cod, IdUsuario p_id, int p_n_item);

    /// <summary>
    /// Confirmation takes a comment and an address code, and returns Pedido: an external reference
    /// string with an int Doc_srv.
    /// </summary>
    Pedido ConfirmaCarrito(string p_empgrupo_cod, string p_emp_cod, IdUsuario p_id, string p_comentario, string p_rsocdir_cod);
}
