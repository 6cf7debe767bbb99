/*
 * Reads sales offer types for one company group. DameLista turns filter, ordering and paging into
 * an options string and calls DAME_TIPOS_DOCUM with the group code, the fixed "V" and "OFE"
 * arguments and the request's culture name. Each row maps to code, description, state code and
 * state description. DameFicha reuses DameLista with a filter on a single code.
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
/// Registered against its interface with a scoped lifetime.
/// </summary>
[Repositorio(typeof(IRepositorioDeTiposOfertaVenta), Microsoft.Extensions.DependencyInjection.ServiceLifetime.Scoped)]
public class RepositorioDeTiposOfertaVenta : IRepositorioDeTiposOfertaVenta
{
    private readonly Bd.Servicios.IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IdiomaDePeticion idioma;

    /// <summary>
    /// Read on each access, so both methods query in the transaction current at call time.
    /// </summary>
    private IDbTransaction Transaccion => this.unidadDeTrabajo.Transaccion;

    public RepositorioDeTiposOfertaVenta
    (
        Bd.Servicios.IUnidadDeTrabajo p_unidadDeTrabajo,
        IdiomaDePeticion p_idioma
    ) : base()
    {
        this.unidadDeTrabajo = p_unidadDeTrabajo;
        this.idioma = p_idioma;
    }

    public IEnumerable<IRepositorioDeTiposOfertaVenta.TipoOfertaVenta> DameLista
    (
        string p_empgrupo_cod,
        Condicion p_condicion,
        Ordenacion p_ordenacion,
        int? p_pagina,
        int? p_elementos
    )
    {
        string mOpciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_ordenacion, p_pagina, p_elementos);
        // ToArray reads every row while the transaction is still current.
        return CS_B2X_PKG.DAME_TIPOS_DOCUM(this.Transaccion, p_empgrupo_cod, "V", "OFE", this.idioma.CultureInfo.Name, mOpciones).Select
        (
            p =>
                new IRepositorioDeTiposOfertaVenta.TipoOfertaVenta
                (
                    p.COD,
                    p.DESCRIP,
                    p.GGESTADO_COD,
                    p.GGESTADO_DESC
                )
        ).ToArray();
    }

    /// <summary>
    /// Looks up one offer type through DameLista, asking for page 1 of one element with no
    /// ordering; SingleOrDefault gives null when no type has that code.
    /// </summary>
    public IRepositorioDeTiposOfertaVenta.TipoOfertaVenta DameFicha
    (
        string p_empgrupo_cod,
        string p_ggofetip_cod
    )
    {
        // The code goes into the filter text between quotes, with its own quotes doubled.
        Condicion cnd = Condicion.Crea("(cod:'" + Condicion.Escapa(p_ggofetip_cod) + "')");

        return this.DameLista(p_empgrupo_cod, cnd, null, 1, 1).SingleOrDefault();
    }

}
