/*
 * Serves filter data with the literal "OFE" through Cs_b2x_pkg routines: filter fields from
 * DAME_GXCLASIFIL, field values from DAME_GXCLASIFPAD, document types from DAME_TIPOS_DOCUM_FIL
 * and states from DAME_ESTADOS_PERM. Every call reads the unit of work's transaction when it runs
 * and sends the request culture's name. DameEstados and DameTipos forward the caller's ordering,
 * while DameValores passes none. Results are copied into interface records and materialized with
 * ToArray. Only DameValores keeps a parent code; states and types come back flat.
 */
using System.Data;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using static Dalrazo.Bd.Cs_b2x_pkg;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Idiomas.Modelos;
using Microsoft.Extensions.DependencyInjection;
using System.Linq;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios;

//Interfaz: Abstracciones/B2B/Repositorios/IRepositorioDeFiltrosOfertaVenta.cs

[Repositorio(typeof(IRepositorioDeFiltrosOfertaVenta), ServiceLifetime.Scoped)]
public class RepositorioDeFiltrosOfertaVenta : IRepositorioDeFiltrosOfertaVenta
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    /// <summary>
    /// This is an expression-bodied property, so each query picks up the transaction held by the
    /// unit of work at that moment.
    /// </summary>
    private IDbTransaction Transaccion => unidadDeTrabajo.Transaccion;
    private readonly IdiomaDePeticion idioma;

    public RepositorioDeFiltrosOfertaVenta(IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma)
    {
        unidadDeTrabajo = p_unidadDeTrabajo;
        idioma = p_idioma;
    }

    public IEnumerable<IRepositorioDeFiltrosOfertaVenta.Filtro> DameLista(string p_empgrupo_cod,
        string p_emp_cod)
    {
        var numHojas = 6; // Número máximo de hojas del árbol de filtros.

        // "OFE" is repeated in DameValores; a field listed here is looked up there under the same
        // tag.
        return DAME_GXCLASIFIL(Transaccion, p_empgrupo_cod, p_emp_cod, idioma.CultureInfo.Name, numHojas, "OFE")
            .OrderBy(p => p.CAMPO)
            .Select(p => new IRepositorioDeFiltrosOfertaVenta.Filtro(
                p_campo: p.CAMPO,
                p_gxclatip_cod: p.GXCLATIP_COD,
                p_descrip: p.DESCRIP,
                p_codlibre_sn: p.CODLIBRE_SN,
                p_num_sn: p.NUM_SN,
                p_n_digitos: p.N_DIGITOS,
                p_n_decim: p.N_DECIM,
                p_gxclatip_pad: p.GXCLATIP_PAD,
                p_gxclasif_cod: p.GXCLASIF_COD,
                p_descrip_xxx: p.DESCRIP_XXX
            ))
            .ToArray();
    }

    public IEnumerable<IRepositorioDeFiltrosOfertaVenta.Valor> DameEstados(
        string p_empgrupo_cod, string p_emp_cod, Condicion p_condicion, Ordenacion p_orden, int? p_pagina,
        int? p_elementos)
    {
        // The condition, ordering and paging are all combined into one options string, as
        // DameTipos does.
        string p_opciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_orden, p_pagina, p_elementos);

        // Unlike DameTipos, this passes "V" without a document literal. The returned states have
        // no parent, so p_padre is null for every Valor.
        var estados = DAME_ESTADOS_PERM(Transaccion, p_empgrupo_cod, p_emp_cod, "V", idioma.CultureInfo.Name, p_opciones);
        return estados.Select(p => new IRepositorioDeFiltrosOfertaVenta.Valor(
            p_cod: p.COD,
            p_descrip: p.DESCRIP,
            p_padre: null)).ToArray();
    }

    public IEnumerable<IRepositorioDeFiltrosOfertaVenta.Valor> DameTipos(string p_empgrupo_cod,
        string p_emp_cod, Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos)
    {
        string p_opciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_orden, p_pagina, p_elementos);

        // "V" and "OFE" pick the type set; the ordering from the caller reaches the routine
        // through p_opciones.
        var tipos = DAME_TIPOS_DOCUM_FIL(Transaccion, p_empgrupo_cod, p_emp_cod, "V", "OFE", idioma.CultureInfo.Name,
            p_opciones);
        return tipos.Select(p => new IRepositorioDeFiltrosOfertaVenta.Valor(
            p_cod: p.COD,
            p_descrip: p.DESCRIP,
            p_padre: null)).ToArray();
    }

    public IEnumerable<IRepositorioDeFiltrosOfertaVenta.Valor> DameValores(string p_empgrupo_cod,
        string p_emp_cod, string p_campo, Condicion p_filtros, int? p_pagina, int? p_elementos)
    {
        // A null ordering is passed, so any order in the result comes from DAME_GXCLASIFPAD
        // itself.
        string p_opciones = LlamadasDalrazo.OpcionesListado(p_filtros, null, p_pagina, p_elementos);

        var filtrosIdiomaActual = DAME_GXCLASIFPAD(Transaccion, p_empgrupo_cod, p_emp_cod, idioma.CultureInfo.Name,
            p_campo, "OFE", p_opciones);
        // PADRE is copied through, making these the only values in this repository that are not
        // flat.
        return filtrosIdiomaActual.Select(p => new IRepositorioDeFiltrosOfertaVenta.Valor(
            p_cod: p.COD,
            p_descrip: p.DESCRIP,
            p_padre: p.PADRE)).ToArray();
    }
}
