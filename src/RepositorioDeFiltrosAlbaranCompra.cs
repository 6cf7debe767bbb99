/*
 * Reads purchase delivery note filter data through procedures in the B2bPkg package and turns each
 * returned row into the interface's Valor or Filtro records. Each method takes the company group
 * and company codes, reads the transaction from the injected unit of work at call time, and passes
 * the request culture's name. DameLista returns the filter fields and DameValores returns the
 * values of one field; DameEstados and DameTipos return flat code lists. Three of the four methods
 * first build their condition, ordering and paging options through
 * LlamadasDalrazo.OpcionesListado. The two injected services are the only state kept between
 * calls.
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

[Repositorio(typeof(IRepositorioDeFiltrosAlbaranCompra), ServiceLifetime.Scoped)]
public class RepositorioDeFiltrosAlbaranCompra : IRepositorioDeFiltrosAlbaranCompra
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IdiomaDePeticion idioma;
    /// <summary>
    /// Read again on every access, so each procedure call uses the transaction the unit of work
    /// holds at that moment, not one captured when the repository was built.
    /// </summary>
    private IDbTransaction Transaccion => unidadDeTrabajo.Transaccion;

    /// <summary>
    /// Both services are stored as given with no null check, so a missing unit of work only fails
    /// when Transaccion is first read.
    /// </summary>
    public RepositorioDeFiltrosAlbaranCompra(IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma)
    {
        unidadDeTrabajo = p_unidadDeTrabajo;
        idioma = p_idioma;
    }

    public IEnumerable<IRepositorioDeFiltrosAlbaranCompra.Valor>
        DameEstados(string p_empgrupo_cod,
                    string p_emp_cod,
                    Condicion p_condicion,
                    Ordenacion p_orden,
                    int? p_pagina,
                    int? p_elementos)
    {
        // The condition, ordering, page and page size are forwarded unchanged, and OpcionesListado
        // decides how null values among them are handled.
        var opcionesListado
            = LlamadasDalrazo.OpcionesListado(p_condicion,
                                            p_orden,
                                            p_pagina,
                                            p_elementos);

        // ToArray enumerates every row before the method returns, so the caller gets a finished
        // array and no later enumeration depends on the transaction.
        return
            (from p in B2bPkg.DAME_ESTADOS_PERM(Transaccion,
                                                p_empgrupo_cod,
                                                p_emp_cod,
                                                "C",
                                                idioma.CultureInfo.Name,
                                                opcionesListado)
             select new IRepositorioDeFiltrosAlbaranCompra.Valor(
                 p.COD,
                 p.DESCRIP,
                 null)).ToArray();
    }

    public IEnumerable<IRepositorioDeFiltrosAlbaranCompra.Filtro>
        DameLista(string p_empgrupo_cod,
                  string p_emp_cod)
    {
        // The tree depth limit 6 is also used by the sales, item and customer repositories;
        // changing it here alone would make purchase filters differ from the rest.
        const int numHojas = 6;

        // The rows are sorted by CAMPO before projection, so fields come out in field order
        // whatever order the procedure uses. The key "ALBC" passed here is the same one
        // DameValores passes, and the two must stay in step so that values are requested under the
        // key whose fields were listed.
        return
            (from p in B2bPkg.DAME_GXCLASIFIL(Transaccion,
                                              p_empgrupo_cod,
                                              p_emp_cod,
                                              idioma.CultureInfo.Name,
                                              numHojas,
                                              "ALBC").
                 OrderBy(p => p.CAMPO)
             select new IRepositorioDeFiltrosAlbaranCompra.Filtro(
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

    public IEnumerable<IRepositorioDeFiltrosAlbaranCompra.Valor>
        DameTipos(string p_empgrupo_cod,
                  string p_emp_cod,
                  Condicion p_condicion,
                  Ordenacion p_orden,
                  int? p_pagina,
                  int? p_elementos)
    {
        var opcionesListado
            = LlamadasDalrazo.OpcionesListado(p_condicion,
                                            p_orden,
                                            p_pagina,
                                            p_elementos);

        // This method follows the same steps as DameEstados, but the document key passed here is
        // "ALB", not the "ALBC" that DameLista and DameValores use.
        return
            (from p in B2bPkg.DAME_TIPOS_DOCUM_FIL(Transaccion,
                                                   p_empgrupo_cod,
                                                   p_emp_cod,
                                                   "C",
                                                   "ALB",
                                                   idioma.CultureInfo.Name,
                                                   opcionesListado)
             select new IRepositorioDeFiltrosAlbaranCompra.Valor(
                 p.COD,
                 p.DESCRIP,
                 null)).ToArray();
    }

    public IEnumerable<IRepositorioDeFiltrosAlbaranCompra.Valor>
        DameValores(string p_empgrupo_cod,
                    string p_emp_cod,
                    string p_campo,
                    Condicion p_filtros,
                    int? p_pagina,
                    int? p_elementos)
    {
        // The ordering is passed as null, so only the conditions in p_filtros and the paging shape
        // the call, and the rows arrive in the order the procedure yields.
        var opciones
            = LlamadasDalrazo.OpcionesListado(p_filtros,
                                            null,
                                            p_pagina,
                                            p_elementos);

        // Unlike the state and type lists, each value keeps the PADRE code reported by the
        // procedure as its third argument.
        return
            (from p in B2bPkg.DAME_GXCLASIFPAD(Transaccion,
                                               p_empgrupo_cod,
                                               p_emp_cod,
                                               idioma.CultureInfo.Name,
                                               p_campo,
                                               "ALBC",
                                               opciones)
             select new IRepositorioDeFiltrosAlbaranCompra.Valor(
                 p.COD,
                 p.DESCRIP,
                 p.PADRE)).ToArray();
    }
}
