/*
 * Declares lookups and checks for Pedido headers keyed by group code, company code, p_ggpedtip_cod
 * and p_n_pedido, with Direccion, Linea and DesRec lists under each. List members take a
 * Condicion, a non-nullable Ordenacion and optional paging, and return plain IEnumerable.
 * Verificapedido and VerificaLinea take a Permite and return VerificacionPedido.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

/// <summary>
/// Purchase orders scoped to the request user: headers, lines, addresses, footer and checks, with the
/// line and document checks inherited.
/// </summary>
public interface IRepositorioDePedidosCompra : IRepositorioDeDocumentos
{
    /// <summary>
    /// borVenta and reClonar are the only modes passed to the two checks.
    /// </summary>
    public enum Permite { borVenta, reClonar }

    /// <summary>
    /// ok is the only allowing value; the other two refuse, and callers can tell them apart.
    /// </summary>
    public enum VerificacionPedido { ok, esPedidoDeVenta, pedidoCerrado }

    /// <summary>
    /// The properties are upper-case, unlike the records of the invoice and offer repositories, so
    /// code reading them by name must use these spellings.
    /// </summary>
    public record Pedido(string? GGPEDTIP_COD, string? GGPEDTIP_DES, int N_PEDIDO, int GGCLIPR_COD, string? GGCLIPR_NOM, int? GVAGENTE_COD,
        string? GVAGENTE_DES, DateTime F_PED, string? GGESTADO_COD, string? GGESTADO_DES, string? RSOCIAL_COD, string? RSOCIAL_NOM,
        string? GGMENVIO_COD, string? GGMENVIO_DES, string? PORTPAG, string? ATTE, string? MONEDAS_COD, string? MONEDAS_DES,
        decimal IMPORTE_LINEAS, decimal IMPORTE_DTO, decimal IMPORTE_IMPU, decimal IMPORTE_TOTAL, string? HIST_SN, string? SU_REF_PED,
        string? CLASIFPRO1, string? CLASIFPRO2, string? CLASIFPRO3, string? COMENTARIO, decimal IMPORTE_REC, string? MONEDAS_ISO);

    /// <summary>
    /// EMAIL is a plain string here, whereas DireccionDeOferta uses the Email type.
    /// </summary>
    public record Direccion(string? TIPO, string? RSOCDIR_COD, string? RSOCDIR_NOM, string? DIR, string? COD_POSTAL, string? POBLAC_COD,
        string? POBLAC_NOM, string? PROVI_COD, string? PROVI_NOM, string? PAISES_COD, string? PAISES_NOM, string? TELEFONO, string? EMAIL,
        string? TELEFAX);

    /// <summary>
    /// C_SERV1 is non-nullable here but nullable in LineaDeCapitulo, and F_DISPONIBLE is the only
    /// nullable date.
    /// </summary>
    public record Linea(int N_LIN, string? GAART_COD, string? GAART_DES, string? DESCRIP, string? GAALMNOM_COD, string? GAALMNOM_DES, decimal C_UNI1,
        decimal C_SERV1, string? GAUNITIP_UNI1, string? U1_DES, decimal PR_PRECIO, decimal PJ_DTOMED, decimal IMPORTE, string? OBSER, DateTime F_ENTRPREV,
        string? HIST_SN, string? DISPONIBILIDAD, DateTime? F_DISPONIBLE, string? MONEDAS_COD, string? MONEDAS_DES, string? MONEDAS_ISO);

    public record DesRec(string? Ggdtotip_cod, string? Ggdtotip_des, decimal Base, decimal Pj_dto, decimal Importe, string? Monedas_cod,
        string? Monedas_des, string? Monedas_iso);

    /// <summary>
    /// The return type is non-nullable, unlike DameFichaFactura and DameFichaOferta, so the
    /// signature declares no null result.
    /// </summary>
    Pedido DameFichaPedido(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido);

    IEnumerable<Pedido> DameListaPedidos(string p_empgrupo_cod, string p_emp_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    /// <summary>
    /// Spelled Verificapedido with a lower-case p; VerificaLinea takes the same arguments plus
    /// p_n_linea.
    /// </summary>
    VerificacionPedido Verificapedido(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, Permite p_permite);

    VerificacionPedido VerificaLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, int p_n_linea, Permite p_permite);

    IEnumerable<Direccion> DameListaDirecciones(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    /// <summary>
    /// Selects one address by a p_tipo string, and its result is non-nullable, like
    /// DameFichaPedido.
    /// </summary>
    Direccion DameFichaDeDireccion(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, string p_tipo);

    IEnumerable<Linea> DameListaLineas(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    Linea DameFichaLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, int p_n_lin);

    IEnumerable<DesRec> DameListaDescuentos(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    IEnumerable<DesRec> DameListaRecargos(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);
}
