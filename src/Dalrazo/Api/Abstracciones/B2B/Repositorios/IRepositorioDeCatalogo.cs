/*
 * Declares catalogue reads. These cover classifications at top level or under a list of
 * classification codes, the articles within them, and filter values, each with an optional Numart.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeCatalogo
{
    public record Clasificacion(string? Cod, string? Descrip, string? Imagen);

    /// <summary>
    /// Field for field like IRepositorioDeArticulos.Articulo, but a separate type, so values do not
    /// convert between the two.
    /// </summary>
    public record Articulo(string? Gaart_cod, string? Gaart_des, string? Gaartdes_des, string? Gaartdes_enriq, decimal? Pr_precio, decimal? Descuento, decimal? Cantidaddisponible, string? Disponibilidad, decimal? Cantidadvendida, DateTime? F_disponible, string? Clasifprod1, string? Clasifprod2, string? Clasifprod3, string? Clasifprod4, string? Clasifprod5, string? Color, string? Colorrgb, string? Talla, string? Imagen, string? Monedas_cod, string? Monedas_des, string? Monedas_iso, decimal? Pr_neto);

    /// <summary>
    /// A filter choice: code, description, image and a nullable int Numart.
    /// </summary>
    public record ValorFiltro(string? Cod, string? Descrip, string? Imagen, int? Numart);

    IEnumerable<Clasificacion> DameListaClasificaciones(string p_empgrupo_cod, string p_emp_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    IEnumerable<Articulo> DameListaCatalogo(string p_empgrupo_cod, string p_emp_cod, int? p_ggclipr_cod, int? p_gvagente_cod, string p_tip_imagen, Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    IEnumerable<Clasificacion> DameListaClasificacionesNivel(string p_empgrupo_cod, string p_emp_cod, string p_lista_gaclasif_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    /// <summary>
    /// Takes two conditions: p_filtrosCatalogo and the general p_condicion.
    /// </summary>
    IEnumerable<Articulo> DameListaCatalogoNivel(string p_empgrupo_cod, string p_emp_cod, int? p_ggclipr_cod, int? p_gvagente_cod, string p_tip_imagen, string p_lista_gaclasif, Condicion p_filtrosCatalogo, Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    /// <summary>
    /// The field whose values are listed comes as p_campo, and a second condition,
    /// p_filtrosClasifProd, comes last, after paging.
    /// </summary>
    IEnumerable<ValorFiltro> DameListaFiltroCatalogo(string p_empgrupo_cod, string p_emp_cod, string p_lista_gaclasif_cod, string p_campo, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos, Condicion p_filtrosClasifProd);
}
