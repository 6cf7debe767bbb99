/*
 * Declares the sales delivery-note reads with the same key as the purchase side: group, company,
 * note type and note number. Unlike the purchase side, its record fields are upper-case, its
 * single reads return nullable records and its header list is paginated.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

/// <summary>
/// Sales delivery notes: headers scoped to the request user, lines, addresses, footer and checks.
/// </summary>
public interface IRepositorioDeAlbaranesVenta
{
    /// <summary>
    /// Access values passed to the two checks are Cualquiera and No, unlike the purchase side's Ver
    /// and Modificar.
    /// </summary>
    public enum Permite { Cualquiera, No }

    /// <summary>
    /// Check outcome: correct, not found, or without permission.
    /// </summary>
    public enum VerificacionAlbaran { Correcto, NoEncontrado, SinPermisos }

    /// <summary>
    /// Header row; HIST_SN is its only non-nullable string, and the amounts are non-nullable
    /// decimals.
    /// </summary>
    public record Albaran(string? GGALBTIP_COD, string? GGALBTIP_DES, int N_ALBARAN, int GGCLIPR_COD, string? GGCLIPR_NOM, int? GVAGENTE_COD,
        string? GVAGENTE_NOM, DateTime F_ALBARAN, string? GGESTADO_COD, string? GGESTADO_DES, string? RSOCIAL_COD, string? RSOCIAL_NOM,
        string? GGMENVIO_COD, string? GGMENVIO_DES, string? PORTPAG, string? ATTE, string? MONEDAS_COD, string? MONEDAS_DES,
        decimal IMPORTE_LINEAS, decimal IMPORTE_DTO, decimal IMPORTE_IMPU, decimal IMPORTE_TOTAL, string HIST_SN, string? SU_REF_ALB,
        string? CLASIFCLI1, string? CLASIFCLI2, string? CLASIFCLI3, string? COMENTARIO, decimal IMPORTE_REC, string? MONEDAS_ISO);

    public record Direccion(string? TIPO, string? RSOCDIR_COD, string? RSOCDIR_NOM, string? DIR, string? COD_POSTAL, string? POBLAC_COD,
        string? POBLAC_NOM, string? PROVI_COD, string? PROVI_NOM, string? PAISES_COD, string? PAISES_NOM, string? TELEFONO, string? EMAIL,
        string? TELEFAX);

    /// <summary>
    /// Line row; CANT, ANC, PJ_DTOMED and IMPTEPARCIAL are non-nullable decimals, and every text
    /// field may be null.
    /// </summary>
    public record Linea(int N_LIN, string? GAART_COD, string? GAART_DES, string? DESCRIP, string? GAALMNOM_COD, string? GAALMNOM_DES, decimal CANT,
        string? GAUNITIP_UNI1, string? GAUNITIP_UNI1_DES, decimal ANC, decimal PJ_DTOMED, decimal IMPTEPARCIAL, string? HIST_SN, string? MONEDAS_COD,
        string? MONEDAS_DES, string? MONEDAS_ISO);

    /// <summary>
    /// Shared by the discount and surcharge lists, as on the purchase side.
    /// </summary>
    public record DesRec(string? GGDTOTIP_COD, string? GGDTOTIP_DES, decimal BASEIMP, decimal PJ_DTO, decimal IMPORTE, string? MONEDAS_COD,
        string? MONEDAS_DES, string? MONEDAS_ISO);

    /// <summary>
    /// Only the header list returns ListadoPaginado; lines, addresses, discounts and surcharges
    /// come as plain sequences.
    /// </summary>
    ListadoPaginado<Albaran> DameListaAlbaranes(string p_empgrupo_cod, string p_emp_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    /// <summary>
    /// The single reads return nullable records, so callers must handle a null result.
    /// </summary>
    Albaran? DameFichaAlbaranes(string p_empgrupo_cod, string p_emp_cod, string p_ggalbtip_cod, int p_n_albaran);

    IEnumerable<Direccion> DameListaDireccion(string p_empgrupo_cod, string p_emp_cod, string p_ggalbtip_cod, int p_n_albaran, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    Direccion? DameFichaDireccion(string p_empgrupo_cod, string p_emp_cod, string p_ggalbtip_cod, int p_n_albaran, string p_tipo);

    IEnumerable<Linea> DameListaLineas(string p_empgrupo_cod, string p_emp_cod, string p_ggalbtip_cod, int p_n_albaran, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    Linea? DameFichaLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggalbtip_cod, int p_n_albaran, int p_n_lin);

    IEnumerable<DesRec> DameListaDescuentos(string p_empgrupo_cod, string p_emp_cod, string p_ggalbtip_cod, int p_n_albaran, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    VerificacionAlbaran VerificaAlbaran(string p_empgrupo_cod, string p_emp_cod, string p_ggalbtip_cod, int p_n_albaran, Permite p_permite);

    /// <summary>
    /// VerificaLinea takes the note key plus a line number and the same Permite value as
    /// VerificaAlbaran.
    /// </summary>
    VerificacionAlbaran VerificaLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggalbtip_cod, int p_n_albaran, int p_n_linea, Permite p_permite);

    IEnumerable<DesRec> DameListaRecargos(string p_empgrupo_cod, string p_emp_cod, string p_ggalbtip_cod, int p_n_albaran, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);
}
