/*
 * Lists TipoPedidoVenta rows of a company group, each with a Ggestado code and description, and
 * reads one by p_ggpedtip_cod.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeTiposPedidoVenta
{
    public record TipoPedidoVenta(string? Cod, string? Descrip, string? Ggestado_cod, string? Ggestado_desc);

    IEnumerable<TipoPedidoVenta> DameLista(string p_empgrupo_cod, Condicion p_condicion, Ordenacion p_ordenacion, int? p_pagina, int? p_elementos);

    TipoPedidoVenta DameFicha(string p_empgrupo_cod, string p_ggpedtip_cod);
}
