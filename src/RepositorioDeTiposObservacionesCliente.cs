/*
 * Lists observation types for customers with the same steps as the offer and order variants.
 * Filter, ordering and paging become an options string, and DAME_GGOBSTIP runs in the current
 * transaction with the request's culture name. The rows map to code and description pairs.
 */
using CS_B2X_PKG = Dalrazo.Bd.Cs_b2x_pkg;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Idiomas.Modelos;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dalrazo.Bd.Llamadas;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios;

/// <summary>
/// The attribute binds this class to its interface with a scoped lifetime, giving each request its
/// own instance.
/// </summary>
[Repositorio(typeof(IRepositorioDeTipoObservacionesCliente), Microsoft.Extensions.DependencyInjection.ServiceLifetime.Scoped)]
public class RepositorioDeTiposObservacionesCliente : IRepositorioDeTipoObservacionesCliente
{
    private readonly Bd.Servicios.IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IdiomaDePeticion idioma;

    /// <summary>
    /// Evaluated on each access, so the call uses the unit of work's transaction as it stands when
    /// the query runs.
    /// </summary>
    private IDbTransaction Transaccion => this.unidadDeTrabajo.Transaccion;

    public RepositorioDeTiposObservacionesCliente
    (
        Bd.Servicios.IUnidadDeTrabajo p_unidadDeTrabajo,
        IdiomaDePeticion p_idioma
    ) : base()
    {
        this.unidadDeTrabajo = p_unidadDeTrabajo;
        this.idioma = p_idioma;
    }

    public IEnumerable<IRepositorioDeTipoObservacionesCliente.TipoObservacionCliente> DameLista
    (
        Condicion p_condicion,
        Ordenacion p_orden,
        int? p_pagina,
        int? p_elementos
    )
    {
        string mOpciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_orden, p_pagina, p_elementos);
        // The only difference in this call from the offer and order variants is null in place of
        // "OFE" or "PED"; ToArray reads every row before returning.
        return CS_B2X_PKG.DAME_GGOBSTIP(this.Transaccion, "V", null, this.idioma.CultureInfo.Name, mOpciones).Select
        (
            p =>
                new IRepositorioDeTipoObservacionesCliente.TipoObservacionCliente
                (
                    p.COD,
                    p.DESCRIP
                )
        ).ToArray();

    }
}
