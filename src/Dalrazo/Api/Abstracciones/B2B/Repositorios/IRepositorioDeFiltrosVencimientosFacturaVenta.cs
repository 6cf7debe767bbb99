/*
 * Declares DameLista for Filtro definitions and four Valor lists, DameEstados, DameTiposEfecto,
 * DameTipos and DameValores, each scoped by group and company.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeFiltrosVencimientosFacturaVenta
{
    public record Filtro(string? Campo, string? Gxclatip_cod, string? Descrip, string? Codlibre_sn, string? Num_sn, int? N_digitos, int? N_decim, string? Gxclatip_pad, string? Gxclasif_cod, string? Descrip_xxx);

    /// <summary>
    /// Padre defaults to null, allowing a Valor with only Cod and Descrip.
    /// </summary>
    public record Valor(string? Cod, string? Descrip, string? Padre = null);

    IEnumerable<Filtro> DameLista(string p_empgrupo_cod, string p_emp_cod);

    IEnumerable<Valor> DameEstados(string p_empgrupo_cod, string p_emp_cod, Condicion p_condicion, Ordenacion? p_orden, int? p_pagina, int? p_elementos);

    /// <summary>
    /// DameTiposEfecto and DameTipos have identical signatures, so only the member name decides
    /// which set is returned.
    /// </summary>
    IEnumerable<Valor> DameTiposEfecto(string p_empgrupo_cod, string p_emp_cod, Condicion p_condicion, Ordenacion? p_orden, int? p_pagina, int? p_elementos);

    IEnumerable<Valor> DameTipos(string p_empgrupo_cod, string p_emp_cod, Condicion p_condicion, Ordenacion? p_orden, int? p_pagina, int? p_elementos);

    /// <summary>
    /// The only list here without an Ordenacion; it selects values by p_campo.
    /// </summary>
    IEnumerable<Valor> DameValores(string p_empgrupo_cod, string p_emp_cod, string p_campo, Condicion p_filtros, int? p_pagina, int? p_elementos);
}
