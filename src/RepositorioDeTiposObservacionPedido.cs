/*
 * Lists observation types for orders the same way as the offer variant: the filter, ordering and
 * paging become one options string, and DAME_GGOBSTIP runs in the current transaction with the
 * request's culture name. Each row becomes a code and description pair.
 */
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using CS_B2X_PKG = Dalrazo.Bd.Cs_b2x_pkg;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Idiomas.Modelos;
using System.Data;
using System.Linq;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios;

/// <summary>
/// Registered against its interface with a scoped lifetime, so the unit of work and language come
/// from the current request.
/// </summary>
[Repositorio(typeof(IRepositorioDeTipoObservacionesPedido), Microsoft.Extensions.DependencyInjection.ServiceLifetime.Scoped)]
public class RepositorioDeTiposObservacionPedido : IRepositorioDeTipoObservacionesPedido
{
    private readonly Bd.Servicios.IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IdiomaDePeticion idioma;
    /// <summary>
    /// Fetched fresh on each use, so the query always joins the unit of work's current transaction.
    /// </summary>
    private IDbTransaction Transaccion => this.unidadDeTrabajo.Transaccion;

    public RepositorioDeTiposObservacionPedido
    (
        Bd.Servicios.IUnidadDeTrabajo p_unidadDeTrabajo,
        IdiomaDePeticion p_idioma
    ) : base()
    {
        this.unidadDeTrabajo = p_unidadDeTrabajo;
        this.idioma = p_idioma;
    }

    public IEnumerable<IRepositorioDeTipoObservacionesPedido.TipoObsrvacionPedido> DameLista
    (
        Condicion p_filtros,
        Ordenacion p_orden,
        int? p_pagina,
        int? p_elementos
    )
    {
        string mOpciones = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);
        // Here the second fixed argument is "PED" where the offer variant passes "OFE"; ToArray
        // reads every row before the transaction can change.
        return CS_B2X_PKG.DAME_GGOBSTIP(this.Transaccion, "V", "PED", this.idioma.CultureInfo.Name, mOpciones).Select
        (
            p =>
                new IRepositorioDeTipoObservacionesPedido.TipoObsrvacionPedido
                (
                    p.COD,
                    p.DESCRIP
                )
        ).ToArray();

    }
}
