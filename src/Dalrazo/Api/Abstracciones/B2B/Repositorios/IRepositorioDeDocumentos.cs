/*
 * Declares the line lookups and code checks that IRepositorioDeOfertasVenta and
 * IRepositorioDePedidosCompra both get by extending this interface.
 */
using Dalrazo.Api.Abstracciones.B2B.Modelos;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

/// <summary>
/// The line and document checks that the sales document repositories inherit.
/// </summary>
public interface IRepositorioDeDocumentos
{
    /// <summary>
    /// All three line lookups return this record, and every field is nullable, so callers must
    /// check each field rather than assume a full row.
    /// </summary>
    public record LineaValida(string? Des, string? Gaart_descrip, string? Split, string? Split_descrip, decimal? C_uni2, DateTime? Fecha_precio);

    public record ResultadoValidacion(string? Descripcion, bool Valido);

    LineaValida DameDatosLinea(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, DateTime p_fecha, string p_gaart_cod, decimal? p_c_uni1);

    /// <summary>
    /// Takes the same inputs as DameDatosLineaFechaDocumento plus p_tipo, p_ggxxxtip_cod and
    /// p_docum.
    /// </summary>
    LineaValida DameDatosLineaEdicionFechaDocumento(string p_empgrupo_cod, string p_emp_cod, string p_tipo, string p_ggxxxtip_cod, int p_docum, int p_ggclipr_cod, DateTime p_fecha, IDocumentoLinea p_linea);

    LineaValida DameDatosLineaFechaDocumento(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, DateTime p_fecha, IDocumentoLinea p_linea);

    ResultadoValidacion DameDatosModoEnvio(string p_empgrupo_cod, string p_emp_cod, string p_ggmenvio_cod);

    ResultadoValidacion DameDatosTipoDocum(string p_empgrupo_cod, string p_emp_cod, string p_documento, string p_ggxxxtip_cod);

    ResultadoValidacion DameDatosTipoEstado(string p_empgrupo_cod, string p_emp_cod, string p_ggestado_cod);

    /// <summary>
    /// Unlike DameDatosLinea, the quantity is required here, and the price comes back nullable, so
    /// callers must handle a missing price.
    /// </summary>
    decimal? DamePrecioLinea(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, DateTime p_fecha, string p_gaart_cod, decimal p_c_uni1);
}
