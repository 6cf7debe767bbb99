/*
 * Reads customer filter fields and the values of one field through the B2bPkg procedures
 * DAME_GGCLASIFIL and DAME_GGCLASIFPAD. It projects each row into the interface's Filtro or
 * ValorDeFiltro records. Each call passes the company group and company codes, the unit of work's
 * current transaction, and the request culture's name.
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

[Repositorio(typeof(IRepositorioDeFiltrosCliente), ServiceLifetime.Scoped)]
public class RepositorioDeFiltrosClientes : IRepositorioDeFiltrosCliente
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IdiomaDePeticion idioma;
    /// <summary>
    /// The property is evaluated on every use, so the repository never holds its own reference to a
    /// transaction.
    /// </summary>
    private IDbTransaction Transaccion => unidadDeTrabajo.Transaccion;

    /// <summary>
    /// The services are kept exactly as injected, and a null unit of work surfaces only at the
    /// first query.
    /// </summary>
    public RepositorioDeFiltrosClientes
        (IUnidadDeTrabajo p_unidadDeTrabajo,
         IdiomaDePeticion p_idioma)
    {
        unidadDeTrabajo = p_unidadDeTrabajo;
        idioma = p_idioma;
    }

    public IEnumerable<IRepositorioDeFiltrosCliente.Filtro>
        DameLista(string p_empgrupo_cod,
                  string p_emp_cod)
    {
        // Fed to the customer procedure; the tree depth limit 6 is the same value the other filter
        // repositories use.
        const int numHojas = 6;

        // Sorting by CAMPO happens on the returned rows, and the sorted rows are copied into an
        // array so the caller receives a fixed list.
        return
            (from p in B2bPkg.DAME_GGCLASIFIL(Transaccion,
                                              p_empgrupo_cod,
                                              p_emp_cod,
                                              idioma.CultureInfo.Name,
                                              numHojas).
                 OrderBy(p => p.CAMPO)
             select new IRepositorioDeFiltrosCliente.Filtro(
                 p.CAMPO,
                 p.GGCLATIP_COD,
                 p.DESCRIP,
                 p.CODLIBRE_SN,
                 p.NUM_SN,
                 p.N_DIGITOS,
                 p.N_DECIM,
                 p.GGCLATIP_PAD,
                 p.GGCLASIF_COD,
                 p.DESCRIP_CLI)).ToArray();
    }

    public IEnumerable<IRepositorioDeFiltrosCliente.ValorDeFiltro>
        DameValores(string p_empgrupo_cod,
                    string p_emp_cod,
                    string p_campo,
                    Condicion p_filtros,
                    int? p_pagina,
                    int? p_elementos)
    {
        // A null ordering is passed, so p_filtros, p_pagina and p_elementos alone decide which
        // rows DAME_GGCLASIFPAD returns and in which page.
        var opciones
            = LlamadasDalrazo.OpcionesListado(p_filtros,
                                            null,
                                            p_pagina,
                                            p_elementos);

        // Each row becomes one ValorDeFiltro carrying its code, description and parent code, and
        // the whole list is read before the method returns.
        return
            (from p_registro in B2bPkg.DAME_GGCLASIFPAD(Transaccion,
                                                        p_empgrupo_cod,
                                                        p_emp_cod,
                                                        idioma.CultureInfo.Name,
                                                        p_campo,
                                                        opciones)
             select new IRepositorioDeFiltrosCliente.ValorDeFiltro(
                 p_registro.COD,
                 p_registro.DESCRIP,
                 p_registro.PADRE)).ToArray();
    }
}
