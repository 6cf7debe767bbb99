/*
 * Declares article reads that take optional customer and agent codes. It also covers accessories,
 * related articles, images, order history and index rows, plus two checks that return enums.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeArticulos
{
    /// <summary>
    /// Every field is nullable, including price, discount, net price and the availability figures.
    /// </summary>
    public record Articulo(string? Gaart_cod, string? Gaart_des, string? Gaartdes_des, string? Gaartdes_enriq, decimal? Pr_precio, decimal? Descuento, decimal? Cantidaddisponible, string? Disponibilidad, decimal? Cantidadvendida, DateTime? F_disponible, string? Clasifprod1, string? Clasifprod2, string? Clasifprod3, string? Clasifprod4, string? Clasifprod5, string? Color, string? Colorrgb, string? Talla, string? Imagen, string? Monedas_cod, string? Monedas_des, string? Monedas_iso, decimal? Pr_neto);

    /// <summary>
    /// Accessory rows call their price Precio and their text Descrip, where Articulo uses Pr_precio
    /// and Gaart_des.
    /// </summary>
    public record Accesorio(string? Gaart_cod, string? Descrip, string? Gaartdes_des, string? Gaartdes_enriq, decimal? Precio, decimal? Descuento, decimal? Cantidaddisponible, string? Disponibilidad, DateTime? F_disponible, string? Imagen, decimal? Pr_neto);

    public record Relacionado(string? Gaart_cod, string? Gaart_des, string? Gaartdes_des, string? Gaartdes_enriq, decimal? Pr_precio, decimal? Descuento, decimal? Cantidaddisponible, string? Disponibilidad, string? Imagen, DateTime? F_disponible, decimal? Pr_neto);

    public record Imagen(string? Fichero, string? Descripcion, string? Observacion);

    public record HistorialPedidos(string? Documento, string? Gaart_cod);

    public record ArticuloIndexa(string? Gaart_cod, string? Gaart_des, string? Gaartdes_des, string? Gaartdes_enriq, string? Imagen);

    /// <summary>
    /// The document check adds a Promocion outcome and takes a document date, which
    /// VerificaArticulo does not.
    /// </summary>
    public enum VerificacionArticulo { Bloqueado, NoExiste, Compra, Venta }

    public enum VerificacionArticuloDocum { Bloqueado, NoExiste, Compra, Venta, Promocion }

    /// <summary>
    /// p_tip_imagen is a required string here and in DameLista, while the customer and agent codes
    /// may be null.
    /// </summary>
    Articulo DameArticulo(string p_empgrupo_cod, string p_emp_cod, string p_gaart_cod, int? p_ggclipr_cod, int? p_gvagente_cod, string p_tip_imagen);

    /// <summary>
    /// The only read here that returns ListadoPaginado; the other lists return plain sequences or,
    /// for order history, an array.
    /// </summary>
    ListadoPaginado<Articulo> DameLista(string p_empgrupo_cod, string p_emp_cod, int? p_ggclipr_cod, int? p_gvagente_cod, string p_tip_imagen, Condicion p_condicion, Ordenacion p_ordenacion, int? p_pagina, int? p_elementos);

    IEnumerable<Accesorio> DameListaAccesorio(string p_empgrupo_cod, string p_emp_cod, string p_gaart_cod, int? p_ggclipr_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    /// <summary>
    /// Related articles require a non-null customer code, unlike DameListaAccesorio, where it is
    /// nullable.
    /// </summary>
    IEnumerable<Relacionado> DameListaRelacionados(string p_empgrupo_cod, string p_emp_cod, string p_gaart_cod, int p_ggclipr_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    /// <summary>
    /// Images take no filter or order, only optional paging.
    /// </summary>
    IEnumerable<Imagen> DameListaImagen(string p_empgrupo_cod, string p_emp_cod, string p_gaart_cod, int? p_pagina, int? p_elementos);

    VerificacionArticulo VerificaArticulo(string p_empgrupo_cod, string p_emp_cod, string p_gaart_cod);

    VerificacionArticuloDocum VerificaArticuloDocum(string p_empgrupo_cod, string p_emp_cod, string p_gaart_cod, DateTime p_f_docum);

    HistorialPedidos[] DameListaHistorialPedidos(string p_empgrupo_cod, string p_emp_cod, string p_gaart_cod);

    /// <summary>
    /// Index rows take the culture as a string and an image type, and carry no prices.
    /// </summary>
    IEnumerable<ArticuloIndexa> DameListaArticuloIndexa(string p_empgrupo_cod, string p_emp_cod, string p_cultureInfo, string p_tip_imagen, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);
}
