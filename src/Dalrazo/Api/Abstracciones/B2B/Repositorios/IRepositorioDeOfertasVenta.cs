/*
 * Declares reads, writes and checks over a nested key. An offer is named by group code, company
 * code, p_ggofetip_cod and p_n_ofe; most members add p_n_revision, and then p_capitulo and p_n_lin
 * for lines. The Crea methods take explicit values, and the Actualiza methods take an array of
 * JsonPatchOperacion. Checks return VerificacionOferta, and VerificaCapitulo and VerificaLinea
 * receive a revision check as a delegate argument.
 */
using Dalrazo.Api.Abstracciones.B2B.CasosDeUso.OfertasVenta;
using Dalrazo.Filtros;
using Dalrazo.Jsons.Modelos;
using Dalrazo.Utilidades;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

/// <summary>
/// Sales quotes: a header with revisions; a revision has chapters, lines, addresses, footer
/// discounts and surcharges.
/// </summary>
public interface IRepositorioDeOfertasVenta : IRepositorioDeDocumentos
{
    /// <summary>
    /// Returned by VerificaOferta, VerificaUltimaRevision, VerificaRevision, VerificaCapitulo,
    /// VerificaLinea and VerifExisteDir, so callers share one switch over these three values.
    /// </summary>
    public enum VerificacionOferta { ACEPTABLE, BLOQUEADO, REQUIERE_SER_LIDER }

    /// <summary>
    /// Passed to the five Verifica methods and to CreaRevision; VerifExisteDir takes no Permite.
    /// </summary>
    public enum Permite { NADA, SOLO_SER_LIDER }

    /// <summary>
    /// The header of one revision. Amounts are non-nullable decimals, and Gvagente_cod is the only
    /// nullable number.
    /// </summary>
    public record Revision(string? Ggofetip_cod, string? Ggofetip_des, int N_ofe, int N_revision, int Ggclipr_cod, string? Ggclipr_nom,
        int? Gvagente_cod, string? Gvagente_des, DateTime F_ofe, string? Ggestado_cod, string? Ggestado_des, string? Rsocial_cod,
        string? Rsocial_nom, string? Monedas_cod, string? Monedas_des, decimal Importe_lineas, decimal Importe_dto, decimal Importe_total,
        string? Hist_sn, string? Su_ref_ofe, string? Clasifcli1, string? Clasifcli2, string? Clasifcli3, string? Comentario,
        decimal Importe_rec, decimal Importe_impuesto, string? Monedas_iso, string? Portpag);

    public record CapituloDeOferta(int Capitulo, string? Descrip, decimal Importe);

    /// <summary>
    /// Carries Capitulo as well as N_lin. C_serv1 and F_disponible are nullable, while F_entrprev
    /// is required.
    /// </summary>
    public record LineaDeCapitulo(int Capitulo, int N_lin, string? Gaart_cod, string? Gaart_des, string? Descrip, string? Gaalmnom_cod,
        string? Gaalmnom_des, decimal C_uni1, decimal? C_serv1, string? Gaunitip_uni1, string? Gaunitip_uni1_des, decimal Pr_precio,
        decimal Pj_dtomed, decimal Importe, DateTime F_entrprev, string? Obser, string? Hist_sn, string? Disponibilidad,
        DateTime? F_disponible, string? Monedas_cod, string? Monedas_des, string? Monedas_iso);

    /// <summary>
    /// Email is the Email type, not a string as in the Direccion of IRepositorioDePedidosCompra,
    /// and it is non-nullable here, though CreaDireccion accepts a nullable one.
    /// </summary>
    public record DireccionDeOferta(string? Tipo, string? Rsocdir_cod, string? Rsocdir_nom, string? Dir, string? Cod_postal,
        string? Poblac_cod, string? Poblac_nom, string? Provi_cod, string? Provi_nom, string? Paises_cod, string? Paises_nom,
        string? Telefono, Email Email, string? Telefax);

    public record DtoRec(string? Ggdtotip_cod, string? Ggdtotip_des, decimal Base, decimal Pj_dto, decimal Importe,
        string? Monedas_cod, string? Monedas_des, string? Monedas_iso);

    /// <summary>
    /// Every field is nullable, including Capitulo and N_lin, so a result may carry no line key at
    /// all.
    /// </summary>
    public record LineaDeValidacion(int? Capitulo, int? N_lin, string? Gaart_des, string? Descrip, decimal? C_uni1, decimal? Pr_precio,
        DateTime? F_entrprev, string? Obser, decimal? Importe);

    public record Pedido(string Ggpedven_tip, int N_pedido);

    /// <summary>
    /// C_uni1 is the only required number. Pr_precio and Pj_dtomed may be null, matching the
    /// nullable price and discount parameters of CreaLinea.
    /// </summary>
    public record LineaDeNuevaOferta(string? Gaart_cod, string? Descrip, string? Gaalmnom_cod, decimal C_uni1, decimal? Pr_precio,
        decimal? Pj_dtomed, DateTime? F_entrprev, string? Motivo);

    /// <summary>
    /// Descrip and Lineas are non-nullable, so each chapter given to CreaOferta needs a description
    /// and an array, which may be empty.
    /// </summary>
    public record CapituloDeNuevaOferta(string Descrip, LineaDeNuevaOferta[] Lineas);

    /// <summary>
    /// The only list here that returns ListadoPaginado; chapters, lines, addresses, discounts and
    /// surcharges come back as plain IEnumerable.
    /// </summary>
    ListadoPaginado<Revision> DameListaOfertas(string p_empgrupo_cod, string p_emp_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    Revision? DameFichaOferta(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision);

    /// <summary>
    /// Takes an array of JsonPatchOperacion rather than a Revision, so a caller passes individual
    /// operations; chapters, lines and addresses are updated the same way.
    /// </summary>
    void ActualizaOferta(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, JsonPatchOperacion[] p_valores);

    IEnumerable<CapituloDeOferta> DameListaCapitulos(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    void ActualizaCapitulo(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo, JsonPatchOperacion[] p_valores);

    CapituloDeOferta? DameFichaCapitulo(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo);

    void BorraCapitulo(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo);

    /// <summary>
    /// Takes only a description and returns an int, the same type the chapter members take as
    /// p_capitulo.
    /// </summary>
    int CreaCapitulo(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, string p_descrip);

    void ActualizaLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo, int p_n_lin, JsonPatchOperacion[] p_valores);

    LineaDeCapitulo? DameFichaLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo, int p_n_lin);

    IEnumerable<LineaDeCapitulo> DameListaLineas(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    void BorraLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo, int p_n_lin);

    /// <summary>
    /// Keyed by a p_tipo string, while CreaDireccion and VerifExisteDir take
    /// IDireccionesOfertaVentaCrea.Tipo.
    /// </summary>
    DireccionDeOferta? DameFichaDeDireccion(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, string p_tipo);

    /// <summary>
    /// The last parameter is p_elemento, singular, unlike p_elementos in every other list here, so
    /// named-argument calls must use this spelling.
    /// </summary>
    IEnumerable<DireccionDeOferta> DameListaDeDirecciones(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elemento);

    /// <summary>
    /// Returns a string, while CreaCapitulo and CreaLinea return int; p_email is nullable.
    /// </summary>
    string CreaDireccion(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, IDireccionesOfertaVentaCrea.Tipo p_tipo,
        string? p_rsocdir_nom, string? p_dir, string? p_cod_postal, string? p_poblac_cod, string? p_poblac_nom, string? p_provi_cod,
        string? p_paises_cod, string? p_telefono, Email? p_email, string? p_telefax);

    void ActualizaDireccion(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, string p_tipo, JsonPatchOperacion[] p_valores);

    IEnumerable<DtoRec> DameListaDeDescuentos(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    int CreaLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo, string? p_gaart_cod,
        string? p_descrip, string? p_gaalmnom_cod, decimal p_c_uni1, decimal? p_pr_precio, decimal? p_pj_dtomed, DateTime? p_f_entrprev, string? p_motivo);

    /// <summary>
    /// p_c_uni1 and p_pr_precio are required here, whereas ActualizaLineaValidacion takes them
    /// nullable along with a nullable p_capitulo and p_n_lin.
    /// </summary>
    LineaDeValidacion DameLineaValidacion(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo,
        IValidacionesCreaLineaCapituloOfertaVenta.Campo p_campo, string? p_gaart_cod, string? p_descrip, DateTime? p_f_entrprev, decimal p_c_uni1, decimal p_pr_precio);

    LineaDeValidacion ActualizaLineaValidacion(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int? p_capitulo,
        int? p_n_lin, IValidacionesActualizaLineaCapituloOfertaVenta.Campo p_campo, string? p_gaart_cod, string? p_descrip, DateTime? p_f_entrprev,
        decimal? p_c_uni1, decimal? p_pr_precio);

    /// <summary>
    /// Keyed by the offer with no revision; VerificaUltimaRevision and VerificaRevision add
    /// p_n_revision.
    /// </summary>
    VerificacionOferta VerificaOferta(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, Permite p_permite);

    VerificacionOferta VerificaUltimaRevision(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, Permite p_permite);

    /// <summary>
    /// p_rsocdir_cod and p_comentario are optional, and the result is a Pedido key with both fields
    /// required.
    /// </summary>
    Pedido ConfirmaOferta(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, string? p_rsocdir_cod, string? p_comentario);

    void RechazaOferta(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, string? p_motivo_cod, string? p_comentario);

    /// <summary>
    /// Takes a p_ggclipr_cod, a p_f_ofe and a RecalculaPreciosYDescuentos choice, and returns a
    /// Revision.
    /// </summary>
    Revision CopiaOferta(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_ggclipr_cod, DateTime p_f_ofe,
        IRevisionesOfertaVentaCopia.RecalculaPreciosYDescuentos p_recalcula);

    /// <summary>
    /// Takes no revision number and returns a full Revision, so callers read N_revision from the
    /// result.
    /// </summary>
    Revision CreaRevision(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, DateTime p_f_revision, Permite p_permite);

    VerificacionOferta VerificaRevision(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, Permite p_permite);

    /// <summary>
    /// p_verificaRevision has the same parameters as VerificaRevision and VerificaUltimaRevision,
    /// so either one can be passed as a method group.
    /// </summary>
    VerificacionOferta VerificaCapitulo(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo,
        Permite p_permite, Func<string, string, string, int, int, Permite, VerificacionOferta> p_verificaRevision);

    VerificacionOferta VerificaLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo, int p_n_linea,
        Permite p_permite, Func<string, string, string, int, int, Permite, VerificacionOferta> p_verificaRevision);

    VerificacionOferta VerifExisteDir(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, IDireccionesOfertaVentaCrea.Tipo p_tipo);

    /// <summary>
    /// p_f_ofe and p_ggestado_cod are nullable, and each chapter carries its own lines, so a single
    /// call supplies the whole offer body.
    /// </summary>
    Revision CreaOferta(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_ggclipr_cod, DateTime? p_f_ofe, string? p_ggestado_cod,
        string? p_su_ref_ofe, string? p_comentario, CapituloDeNuevaOferta[] p_capitulos);

    void BorraRevision(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision);

    /// <summary>
    /// Takes no p_n_revision, unlike BorraRevision.
    /// </summary>
    void BorraOferta(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe);

    IEnumerable<DtoRec> DameListaDeRecargos(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);
}
