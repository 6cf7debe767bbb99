/*
 * Lists filter fields, their values and document types through the same Cs_b2x_pkg routines as the
 * other invoice repository, but with the literal "FAC". Every query uses the unit of work's
 * transaction at call time and the request culture's name. DameLista returns fields sorted by
 * CAMPO. DameValores returns the values of the field given in p_campo, each with its parent.
 * DameTipos returns a flat list of document types. Each method copies rows into interface records
 * and finishes with ToArray.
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

//Interfaz: Abstracciones/B2B/Repositorios/IRepositorioDeFiltrosFacturaVenta.cs

[Repositorio(typeof(IRepositorioDeFiltrosFacturaVenta), ServiceLifetime.Scoped)]
public class RepositorioDeFiltrosFacturaVenta : IRepositorioDeFiltrosFacturaVenta
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IdiomaDePeticion idioma;
    /// <summary>
    /// The transaction is fetched from the unit of work each time, not captured, so it always
    /// reflects the current one.
    /// </summary>
    private IDbTransaction Transaccion => unidadDeTrabajo.Transaccion;

    public RepositorioDeFiltrosFacturaVenta(IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma)
    {
        unidadDeTrabajo = p_unidadDeTrabajo;
        this.idioma = p_idioma;
    }

    public IEnumerable<IRepositorioDeFiltrosFacturaVenta.Filtro> DameLista(string p_empgrupo_cod,
        string p_emp_cod)
    {
        var numHojas = 6; // Número máximo de hojas del árbol de filtros.

        // "FAC" is also the literal DameValores passes, so the fields listed here and the values
        // fetched for them come from the same tag.
        return DAME_GXCLASIFIL(Transaccion, p_empgrupo_cod, p_emp_cod, idioma.CultureInfo.Name, numHojas, "FAC")
            .OrderBy(p => p.CAMPO)
            .Select(p => new IRepositorioDeFiltrosFacturaVenta.Filtro(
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

    public IEnumerable<IRepositorioDeFiltrosFacturaVenta.Valor> DameTipos(string p_empgrupo_cod,
        string p_emp_cod, Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos)
    {
        // The caller's ordering is forwarded here, whereas DameValores always passes null for it.
        string p_opciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_orden, p_pagina, p_elementos);

        // "V" and "FAC" are the same pair used by the offer repository's type query, except that
        // it passes "OFE". No parent exists for a type, so p_padre is set to null.
        var tipos = DAME_TIPOS_DOCUM_FIL(Transaccion, p_empgrupo_cod, p_emp_cod, "V", "FAC", idioma.CultureInfo.Name,
            p_opciones);
        return tipos.Select(p => new IRepositorioDeFiltrosFacturaVenta.Valor(
            p_cod: p.COD,
            p_descrip: p.DESCRIP,
            p_padre: null)).ToArray();
    }

    public IEnumerable<IRepositorioDeFiltrosFacturaVenta.Valor> DameValores(string p_empgrupo_cod,
        string p_emp_cod, string p_campo, Condicion p_filtros, int? p_pagina, int? p_elementos)
    {
        // The options string gets no ordering, only the condition and the page and element counts.
        string p_opciones = LlamadasDalrazo.OpcionesListado(p_filtros, null, p_pagina, p_elementos);

        // The "FAC" tag matches DameLista, and PADRE is kept so values can be nested under their
        // parents.
        var filtrosIdiomaActual = DAME_GXCLASIFPAD(Transaccion, p_empgrupo_cod, p_emp_cod, idioma.CultureInfo.Name,
            p_campo, "FAC", p_opciones);
        return filtrosIdiomaActual.Select(p => new IRepositorioDeFiltrosFacturaVenta.Valor(
            p_cod: p.COD,
            p_descrip: p.DESCRIP,
            p_padre: p.PADRE)).ToArray();
    }
}
