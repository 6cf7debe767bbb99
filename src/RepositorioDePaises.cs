/*
 * Lists countries, and the towns of one country and province, by calling Cs_b2x_pkg inside the
 * unit of work's current transaction. Both methods turn the condition, order and page values into
 * one filter string with OpcionesListado and pass it to the package. They then copy each row's
 * code and name, plus the postal code for towns, into IRepositorioDePaises records, materialized
 * with ToArray.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Idiomas.Modelos;
using System.Data;
using Dalrazo.Bd;
namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios;
using Filtros;
using System.Linq;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;

[Repositorio(typeof(IRepositorioDePaises), ServiceLifetime.Scoped)]
public class RepositorioDePaises : IRepositorioDePaises
{

    private readonly IUnidadDeTrabajo unidadDeTrabajo;


    #region Variables globales

    /// <summary>
    /// Read on every access, so each query joins whichever transaction the unit of work holds at
    /// call time.
    /// </summary>
    private IDbTransaction Transaccion {
        get { return unidadDeTrabajo.Transaccion; }
    }

    #endregion

    public RepositorioDePaises(IUnidadDeTrabajo p_unidadDeTrabajo)
    {
        this.unidadDeTrabajo = p_unidadDeTrabajo;
    }


    public System.Collections.Generic.IEnumerable<IRepositorioDePaises.Pais> DameLista(Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos)
    {
        string l_filtro = p_condicion.OpcionesListado(p_orden, p_pagina, p_elementos);

        return Cs_b2x_pkg.DAME_LISTA_PAISES(Transaccion, l_filtro).Select(p => new IRepositorioDePaises.Pais(p.PAISES_COD, p.PAISES_NOM)).ToArray();
    }

    public System.Collections.Generic.IEnumerable<IRepositorioDePaises.Poblacion> DameListaDePoblaciones(string p_paises_cod, string p_provi_cod, Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos)
    {
        string l_filtro = p_condicion.OpcionesListado(p_orden, p_pagina, p_elementos);

        return Cs_b2x_pkg.DAME_LISTA_POBLAC(Transaccion, p_paises_cod, p_provi_cod, l_filtro).Select(p => new IRepositorioDePaises.Poblacion(p.POBLAC_COD, p.POBLAC_NOM, p.COD_POSTAL)).ToArray();
    }
}
