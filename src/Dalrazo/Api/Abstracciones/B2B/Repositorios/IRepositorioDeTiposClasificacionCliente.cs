/*
 * Lists TipoClasificacionCliente rows; N_digitos always holds a number, while N_decim and
 * Gxclatip_pad may be null.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeTiposClasificacionCliente
{
    public record TipoClasificacionCliente(string? Cod, string? Descrip, string? Codlibre_sn, string? Num_sn, int N_digitos, int? N_decim, string? Gxclatip_pad);

    IEnumerable<TipoClasificacionCliente> DameLista(Condicion p_condicion, Ordenacion p_ordenacion, int? p_pagina, int? p_elementos);
}
