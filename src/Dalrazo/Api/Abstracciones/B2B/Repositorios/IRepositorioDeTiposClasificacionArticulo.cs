/*
 * Lists TipoClasificacionArticulo rows; N_digitos always holds a number, while N_decim and
 * Gxclatip_pad may be null.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeTiposClasificacionArticulo
{
    public record TipoClasificacionArticulo(string? Cod, string? Descrip, string? Codlibre_sn, string? Num_sn, int N_digitos, int? N_decim, string? Gxclatip_pad);

    IEnumerable<TipoClasificacionArticulo> DameLista(Condicion p_condicion, Ordenacion p_ordenacion, int? p_pagina, int? p_elementos);
}
