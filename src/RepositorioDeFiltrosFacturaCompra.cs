/*
 * Lists filter fields, their values and document types through Cs_b2x_pkg routines, tagging every
 * field and value query with the literal "FACC". All three methods run on the unit of work's
 * current transaction and pass the request culture's name. DameLista returns the fields sorted by
 * CAMPO. DameValores returns the values of one field named by p_campo. DameTipos returns document
 * types. Each result is copied into interface records and materialized with ToArray, so nothing is
 * left deferred once the method returns.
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

//Interfaz: Abstracciones/B2B/Repositorios/IRepositorioDeFiltrosFacturaCompra.cs

[Repositorio(typeof(IRepositorioDeFiltrosFacturaCompra), ServiceLifetime.Scoped)]
public class RepositorioDeFiltrosFacturaCompra : IRepositorioDeFiltrosFacturaCompra
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    /// <summary>
    /// This is evaluated on each access, so a transaction started after the repository was built is
    /// still the one used.
    /// </summary>
    private IDbTransaction Transaccion => unidadDeTrabajo.Transaccion;
    private readonly IdiomaDePeticion idioma;

    public RepositorioDeFiltrosFacturaCompra(IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma)
    {
        unidadDeTrabajo = p_unidadDeTrabajo;
        this.idioma = p_idioma;
    }

    public IEnumerable<IRepositorioDeFiltrosFacturaCompra.Filtro> DameLista(string p_empgrupo_cod,
        string p_emp_cod)
    {
        var numHojas = 6; // Número máximo de hojas del árbol de filtros.

        // DameValores sends the same "FACC" literal to DAME_GXCLASIFPAD; keep the two in step if
        // either changes. The result is sorted by CAMPO and materialized immediately.
        return DAME_GXCLASIFIL(Transaccion, p_empgrupo_cod, p_emp_cod, idioma.CultureInfo.Name, numHojas, "FACC")
            .OrderBy(p => p.CAMPO)
            .Select(p => new IRepositorioDeFiltrosFacturaCompra.Filtro(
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

    public IEnumerable<IRepositorioDeFiltrosFacturaCompra.Valor> DameTipos(string p_empgrupo_cod,
        string p_emp_cod, Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos)
    {
        // Unlike DameValores, this method forwards the caller's ordering into the options string
        // along with the condition and paging.
        string p_opciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_orden, p_pagina, p_elementos);

        // The "C" and "FAC" literals select the set of types requested, and the sale-invoice
        // repository differs only by passing "V". Type rows carry no parent, so every Valor gets
        // p_padre null and the list is flat.
        var tipos = DAME_TIPOS_DOCUM_FIL(Transaccion, p_empgrupo_cod, p_emp_cod, "C", "FAC", idioma.CultureInfo.Name,
            p_opciones);
        return tipos.Select(p => new IRepositorioDeFiltrosFacturaCompra.Valor(
            p_cod: p.COD,
            p_descrip: p.DESCRIP,
            p_padre: null)).ToArray();
    }
    public IEnumerable<IRepositorioDeFiltrosFacturaCompra.Valor> DameValores(string p_empgrupo_cod,
        string p_emp_cod, string p_campo, Condicion p_filtros, int? p_pagina, int? p_elementos)
    {
        // The ordering slot is null; the condition, page and element count go into the options
        // string as given, nulls included.
        string p_opciones = LlamadasDalrazo.OpcionesListado(p_filtros, null, p_pagina, p_elementos);

        // "FACC" here must match the literal in DameLista.
        var filtrosIdiomaActual = DAME_GXCLASIFPAD(Transaccion, p_empgrupo_cod, p_emp_cod, idioma.CultureInfo.Name,
            p_campo, "FACC", p_opciones);
        return filtrosIdiomaActual.Select(p => new IRepositorioDeFiltrosFacturaCompra.Valor(
            p_cod: p.COD,
            p_descrip: p.DESCRIP,
            p_padre: p.PADRE)).ToArray();
    }

}
