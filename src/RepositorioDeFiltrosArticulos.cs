/*
 * Reads item filter fields and the values of one field through the B2bPkg procedures
 * DAME_GACLASIFIL and DAME_GACLASIFPAD. It maps each row to the interface's Filtro or
 * ValorDeFiltro records. Both methods take the company group and company codes, the transaction
 * currently held by the injected unit of work, and the request culture's name.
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

[Repositorio(typeof(IRepositorioDeFiltrosArticulo), ServiceLifetime.Scoped)]
public class RepositorioDeFiltrosArticulos : IRepositorioDeFiltrosArticulo
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IdiomaDePeticion idioma;
    /// <summary>
    /// The transaction is read on each call, so a query made after the unit of work changes
    /// transaction uses the new one.
    /// </summary>
    private IDbTransaction Transaccion => unidadDeTrabajo.Transaccion;

    public RepositorioDeFiltrosArticulos(IUnidadDeTrabajo p_unidadDeTrabajo,
        IdiomaDePeticion p_idioma)
    {
        unidadDeTrabajo = p_unidadDeTrabajo;
        idioma = p_idioma;
    }

    public IEnumerable<IRepositorioDeFiltrosArticulo.Filtro>
        DameLista(string p_empgrupo_cod,
                  string p_emp_cod)
    {
        // The tree depth limit 6 matches the delivery note and customer repositories. Unlike those
        // calls, this one takes no document key.
        const int numHojas = 6;

        // The fields are sorted by CAMPO before mapping, so their order does not depend on the
        // procedure; the result is copied into an array before returning.
        return
            (from p in B2bPkg.DAME_GACLASIFIL(Transaccion,
                                              p_empgrupo_cod,
                                              p_emp_cod,
                                              idioma.CultureInfo.Name,
                                              numHojas).
                 OrderBy(p => p.CAMPO)
             select new IRepositorioDeFiltrosArticulo.Filtro(
                 p.CAMPO,
                 p.GACLATIP_COD,
                 p.DESCRIP,
                 p.CODLIBRE_SN,
                 p.NUM_SN,
                 p.N_DIGITOS,
                 p.N_DECIM,
                 p.GACLATIP_PAD,
                 p.GACLASIF_COD,
                 p.DESCRIP_ART)).ToArray();
    }

    public IEnumerable<IRepositorioDeFiltrosArticulo.ValorDeFiltro>
        DameValores(string p_empgrupo_cod,
                    string p_emp_cod,
                    string p_campo,
                    Condicion p_filtros,
                    int? p_pagina,
                    int? p_elementos)
    {
        // The ordering argument is null, so only the filter conditions and the paging reach the
        // procedure.
        var opciones
            = LlamadasDalrazo.OpcionesListado(p_filtros,
                                            null,
                                            p_pagina,
                                            p_elementos);

        // Each value carries the parent code PADRE from its row, and ToArray reads every row
        // before the method returns.
        return
            (from p in B2bPkg.DAME_GACLASIFPAD(Transaccion,
                                               p_empgrupo_cod,
                                               p_emp_cod,
                                               idioma.CultureInfo.Name,
                                               p_campo,
                                               opciones)
             select new IRepositorioDeFiltrosArticulo.ValorDeFiltro(
                 p.COD,
                 p.DESCRIP,
                 p.PADRE)).ToArray();
    }
}
