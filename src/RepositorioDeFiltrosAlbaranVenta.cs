/*
 * Reads sales delivery note filter data through procedures in the B2bPkg package and maps each
 * returned row to the interface's Valor or Filtro records. Every call takes the company group and
 * company codes, reads the current transaction from the injected unit of work, and passes the
 * request culture's name, for example "es-ES" for a Spanish culture. DameLista gives the filter
 * fields and DameValores gives one field's values, while DameEstados and DameTipos give flat code
 * lists. Paging and conditions go through LlamadasDalrazo.OpcionesListado before each procedure
 * call. All three document-keyed calls use "ALB".
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Microsoft.Extensions.DependencyInjection;

using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using B2bPkg = Dalrazo.Bd.Cs_b2x_pkg;
using Dalrazo.Bd.Llamadas;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Idiomas.Modelos;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios;

[Repositorio(typeof(IRepositorioDeFiltrosAlbaranVenta), ServiceLifetime.Scoped)]
public class RepositorioDeFiltrosAlbaranVenta : IRepositorioDeFiltrosAlbaranVenta
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IdiomaDePeticion idioma;
    /// <summary>
    /// This property has no backing field, so a transaction the unit of work opens or replaces
    /// after construction is still the one used by the next query.
    /// </summary>
    private IDbTransaction Transaccion => unidadDeTrabajo.Transaccion;

    /// <summary>
    /// Each reference is stored as received; nothing is validated until a query method runs.
    /// </summary>
    public RepositorioDeFiltrosAlbaranVenta(IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma)
    {
        unidadDeTrabajo = p_unidadDeTrabajo;
        idioma = p_idioma;
    }

    public IEnumerable<IRepositorioDeFiltrosAlbaranVenta.Valor>
        DameEstados(string p_empgrupo_cod,
                    string p_emp_cod,
                    Condicion p_condicion,
                    Ordenacion p_orden,
                    int? p_pagina,
                    int? p_elementos)
    {
        // The options are built from the caller's values without change, including any null page
        // or page size.
        var opcionesListado
            = LlamadasDalrazo.OpcionesListado(p_condicion,
                                            p_orden,
                                            p_pagina,
                                            p_elementos);

        // ToArray enumerates the procedure's rows within this call, so an empty result becomes an
        // empty array rather than null.
        return
            (from p in B2bPkg.DAME_ESTADOS_PERM(Transaccion,
                                                p_empgrupo_cod,
                                                p_emp_cod,
                                                "V",
                                                idioma.CultureInfo.Name,
                                                opcionesListado)
             select new IRepositorioDeFiltrosAlbaranVenta.Valor(
                 p.COD,
                 p.DESCRIP,
                 null)).ToArray();
    }

    public IEnumerable<IRepositorioDeFiltrosAlbaranVenta.Filtro>
        DameLista(string p_empgrupo_cod,
                  string p_emp_cod)
    {
        // The tree depth limit 6 is the same one used by the purchase, item and customer
        // repositories.
        const int numHojas = 6;
        // CAMPO sorting happens after the rows are returned, and the same "ALB" key is passed to
        // DameValores, so keep the two literals equal when changing either.
        return
            (from p in B2bPkg.DAME_GXCLASIFIL(Transaccion,
                                              p_empgrupo_cod,
                                              p_emp_cod,
                                              idioma.CultureInfo.Name,
                                              numHojas,
                                              "ALB").
                 OrderBy(p => p.CAMPO)
             select new IRepositorioDeFiltrosAlbaranVenta.Filtro(
                 p.CAMPO,
                 p.GXCLATIP_COD,
                 p.DESCRIP,
                 p.CODLIBRE_SN,
                 p.NUM_SN,
                 p.N_DIGITOS,
                 p.N_DECIM,
                 p.GXCLATIP_PAD,
                 p.GXCLASIF_COD,
                 p.DESCRIP_XXX)).ToArray();
    }

    public IEnumerable<IRepositorioDeFiltrosAlbaranVenta.Valor>
        DameTipos(string p_empgrupo_cod,
                  string p_emp_cod,
                  Condicion p_condicion,
                  Ordenacion p_orden,
                  int? p_pagina,
                  int? p_elementos)
    {
        // This call uses the same options builder as DameEstados; the only differences are the
        // procedure and the "V" and "ALB" pair passed to it.
        var opcionesListado = LlamadasDalrazo.OpcionesListado(p_condicion,
                                            p_orden,
                                            p_pagina,
                                            p_elementos);

        return
            (from p in B2bPkg.DAME_TIPOS_DOCUM_FIL(Transaccion,
                                                   p_empgrupo_cod,
                                                   p_emp_cod,
                                                   "V",
                                                   "ALB",
                                                   idioma.CultureInfo.Name,
                                                   opcionesListado)
             select new IRepositorioDeFiltrosAlbaranVenta.Valor(
                 p.COD,
                 p.DESCRIP,
                 null)).ToArray();
    }

    public IEnumerable<IRepositorioDeFiltrosAlbaranVenta.Valor>
        DameValores(string p_empgrupo_cod,
                    string p_emp_cod,
                    string p_campo,
                    Condicion p_filtros,
                    int? p_pagina,
                    int? p_elementos)
    {
        // No ordering is sent, so the order of the values depends only on what DAME_GXCLASIFPAD
        // returns.
        var opciones
            = LlamadasDalrazo.OpcionesListado(p_filtros,
                                            null,
                                            p_pagina,
                                            p_elementos);

        // PADRE fills the third argument here, while the state and type lists leave it null.
        return
            (from p in B2bPkg.DAME_GXCLASIFPAD(Transaccion,
                                               p_empgrupo_cod,
                                               p_emp_cod,
                                               idioma.CultureInfo.Name,
                                               p_campo,
                                               "ALB",
                                               opciones)
             select new IRepositorioDeFiltrosAlbaranVenta.Valor(
                 p.COD,
                 p.DESCRIP,
                 p.PADRE)).ToArray();
    }
}
