/*
 * Lists the values of one article classification type. DameLista builds an options string from
 * filter, ordering and paging, then calls DAME_GXCLASIF in the current transaction with the fixed
 * "A" argument, the type code and the request's culture name. Each row maps to a code and
 * description pair.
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
/// Bound to its interface with a scoped lifetime, one instance per request.
/// </summary>
[Repositorio(typeof(IRepositorioDeValoresClasificacionArticulo), Microsoft.Extensions.DependencyInjection.ServiceLifetime.Scoped)]
public class RepositorioDeValoresClasificacionArticulo : IRepositorioDeValoresClasificacionArticulo
{
    private readonly Bd.Servicios.IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IdiomaDePeticion idioma;

    /// <summary>
    /// Fetched on each use, so the query runs in the unit of work's current transaction.
    /// </summary>
    private IDbTransaction Transaccion => this.unidadDeTrabajo.Transaccion;

    public RepositorioDeValoresClasificacionArticulo
    (
        Bd.Servicios.IUnidadDeTrabajo p_unidadDeTrabajo,
        IdiomaDePeticion p_idioma
    ) : base()

    {
        this.unidadDeTrabajo = p_unidadDeTrabajo;
        this.idioma = p_idioma;
    }

    public IEnumerable<IRepositorioDeValoresClasificacionArticulo.ValoresClasificacionArticulo> DameLista
    (
        string p_gaclatip_cod,
        Condicion p_filtros,
        Ordenacion p_orden,
        int? p_pagina,
        int? p_elementos
    )
    {
        string mOpciones = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);
        // The fixed "A" is the only argument that differs from the customer variant, which passes
        // "C"; ToArray reads every row before returning.
        return CS_B2X_PKG.DAME_GXCLASIF(this.Transaccion, "A", p_gaclatip_cod, this.idioma.CultureInfo.Name, mOpciones).Select
        (
            p =>
                new IRepositorioDeValoresClasificacionArticulo.ValoresClasificacionArticulo
                (
                    p.COD,
                    p.DESCRIP
                )
        ).ToArray();

    }
}
