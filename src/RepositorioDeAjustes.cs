/*
 * Serves lookup lists of settings, document types, states and observation types. Each list comes
 * from one database call on the unit of work's transaction, and the records are mapped from COD
 * and DESCRIP (or CATEGORIA and SECCION) into small result objects. Every list method except
 * DameLista packs filter, order, page and page size through LlamadasDalrazo.OpcionesListado,
 * either itself or by delegating, and passes the request's culture name. The methods then differ
 * only in the query they call and the fixed code literals they hand to it.
 */
using System.Data;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using static Dalrazo.Bd.Cs_b2x_pkg;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Idiomas.Modelos;
using Microsoft.Extensions.DependencyInjection;
using static Dalrazo.Api.Abstracciones.B2B.Repositorios.IRepositorioDeAjustes;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios;

[Repositorio(typeof(IRepositorioDeAjustes), ServiceLifetime.Scoped)]
public class RepositorioDeAjustes : IRepositorioDeAjustes
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    /// <summary>
    /// Only its CultureInfo.Name is read, as the language argument of every query except
    /// DAME_AJUSTES.
    /// </summary>
    private readonly IdiomaDePeticion idioma;
    /// <summary>
    /// This is fetched anew on each access, so queries follow the unit of work's current
    /// transaction.
    /// </summary>
    private IDbTransaction Transaccion => unidadDeTrabajo.Transaccion;

    public RepositorioDeAjustes
    (
        IUnidadDeTrabajo p_unidadDeTrabajo,
        IdiomaDePeticion p_idioma
    )
    {
        unidadDeTrabajo = p_unidadDeTrabajo;
        this.idioma = p_idioma;
    }

    /// <summary>
    /// Returns every settings record with no filter, order, paging or language argument, and each
    /// result keeps only CATEGORIA and SECCION.
    /// </summary>
    public IEnumerable<Ajustes> DameLista()
    {
        return DAME_AJUSTES(Transaccion)
                .Select(p => new Ajustes
                (
                    p.CATEGORIA,
                    p.SECCION
                ))
                .ToArray();
    }

    public IEnumerable<TipoDocumento> DameListaTiposOfertasVenta
    (
      string p_empgrupo_cod,
      string p_emp_cod,
      Condicion p_condicion,
      Ordenacion p_orden,
      int? p_pagina,
      int? p_elementos
    )
    {
        // A null page or page size is handed on unchanged, so whether paging applies is decided
        // inside OpcionesListado and the query.
        var condiciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_orden, p_pagina, p_elementos);

        // The company-filtered query takes both the group code and the company code. The literals
        // "V" and "OFE" are all that set this list apart from DameListaTiposPedidoVenta, which
        // passes "PED" in place of "OFE".
        return DAME_TIPOS_DOCUM_FIL
        (
           Transaccion,
           p_empgrupo_cod,
           p_emp_cod,
           "V",
           "OFE",
           idioma.CultureInfo.Name,
           condiciones
        )
        .Select(p => new TipoDocumento
        (
            p.COD,
            p.DESCRIP
        ))
        .ToArray();
    }

    public IEnumerable<TipoDocumento> DameListaTiposPedidoVenta
    (
        string p_empgrupo_cod,
        string p_emp_cod,
        Condicion p_condicion,
        Ordenacion p_orden,
        int? p_pagina,
        int? p_elementos
    )
    {
        var condiciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_orden, p_pagina, p_elementos);

        // This is the same call as the offer list with "PED" in place of "OFE", and the records
        // are mapped the same way.
        return DAME_TIPOS_DOCUM_FIL
        (
           Transaccion,
           p_empgrupo_cod,
           p_emp_cod,
           "V",
           "PED",
           idioma.CultureInfo.Name,
           condiciones
        )
        .Select(p => new TipoDocumento
        (
            p.COD,
            p.DESCRIP
        ))

        .ToArray();
    }

    public IEnumerable<TiposEstadosB2b> DameListaTiposEstadosPedidoVenta
    (
        string p_empgrupo_cod,
        string p_emp_cod,
        Condicion p_condicion,
        Ordenacion p_orden,
        int? p_pagina,
        int? p_elementos
    )
    {
        var condiciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_orden, p_pagina, p_elementos);
        // DAME_ESTADOS_PERM takes "V" but no document-kind literal, so the state list does not
        // depend on which sales document the caller asks about.
        return DAME_ESTADOS_PERM(
            Transaccion,
            p_empgrupo_cod,
            p_emp_cod,
            "V",
            idioma.CultureInfo.Name,
            condiciones)
        .Select(p => new TiposEstadosB2b(p.COD, p.DESCRIP))
            .ToArray();
    }

    public IEnumerable<TiposEstadosB2b> DameListaTiposEstadosOfertaVenta
    (
        string p_empgrupo_cod,
        string p_emp_cod,
        Condicion p_condicion,
        Ordenacion p_orden,
        int? p_pagina,
        int? p_elementos
    )
    {
        // Delegates with every argument unchanged, so offer states and order states come from the
        // same query and match for the same inputs.
        return DameListaTiposEstadosPedidoVenta(p_empgrupo_cod, p_emp_cod, p_condicion, p_orden, p_pagina, p_elementos);
    }

    public IEnumerable<TipoDocumento> DameListaTiposAlbaranCompra
    (
        string p_empgrupo_cod,
        Condicion p_condicion,
        Ordenacion p_orden,
        int? p_pagina,
        int? p_elementos
    )
    {
        var condiciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_orden, p_pagina, p_elementos);
        // Purchase document types use DAME_TIPOS_DOCUM, which takes the group code but no company
        // code, so these methods have no company parameter. The pair "C" and "ALB" picks the list.
        return DAME_TIPOS_DOCUM
        (
           Transaccion,
           p_empgrupo_cod,
           "C",
           "ALB",
           idioma.CultureInfo.Name,
           condiciones
        )
        .Select(p => new TipoDocumento
        (
            p.COD,
            p.DESCRIP
        ))
        .ToArray();
    }

    public IEnumerable<TipoDocumento> DameListaTiposPedidoCompra
    (
        string p_empgrupo_cod,
        Condicion p_condicion,
        Ordenacion p_orden,
        int? p_pagina,
        int? p_elementos
    )
    {
        var condiciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_orden, p_pagina, p_elementos);
        // Differs from DameListaTiposAlbaranCompra only in passing "PED" where that method passes
        // "ALB".
        return DAME_TIPOS_DOCUM
        (
           Transaccion,
           p_empgrupo_cod,
           "C",
           "PED",
           idioma.CultureInfo.Name,
           condiciones
        )
        .Select(p => new TipoDocumento
        (
            p.COD,
            p.DESCRIP
        ))
        .ToArray();
    }

    public IEnumerable<TipoDocumento> DameListaTiposFacturaCompra
    (
        string p_empgrupo_cod,
        Condicion p_condicion,
        Ordenacion p_orden,
        int? p_pagina,
        int? p_elementos
    )
    {
        var condiciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_orden, p_pagina, p_elementos);
        // Same pattern with "FAC". For example, a filter, an order, page 2 and size 20 all travel
        // in the single condiciones value next to "C" and "FAC".
        return DAME_TIPOS_DOCUM
        (
           Transaccion,
           p_empgrupo_cod,
           "C",
           "FAC",
           idioma.CultureInfo.Name,
           condiciones
        )
        .Select(p => new TipoDocumento
        (
            p.COD,
            p.DESCRIP
        ))
        .ToArray();
    }

    public IEnumerable<TipoEstadoDalrazo> DameListaTiposEstadoCompra
    (
        Condicion p_condicion,
        Ordenacion p_orden,
        int? p_pagina,
        int? p_elementos
    )
    {
        var condiciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_orden, p_pagina, p_elementos);
        // The second argument is null here, in the slot where the observation queries pass a
        // document code. No group or company code is sent, so the result depends only on the
        // conditions and the language.
        return DAME_ESTADOS
        (
            Transaccion,
            "C",
            null,
            idioma.CultureInfo.Name,
            condiciones
        )
        .Select(p => new TipoEstadoDalrazo
        (
            p.COD,
            p.DESCRIP
        )
        )
        .ToArray();
    }

    public IEnumerable<TipoObser> DameListaTiposObservacionPedidoCompra
    (
        Condicion p_condicion,
        Ordenacion p_orden,
        int? p_pagina,
        int? p_elementos
    )
    {
        var condiciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_orden, p_pagina, p_elementos);
        // The four observation methods share DAME_GGOBSTIP and differ only in the two literals.
        // This one passes "C" and "PED".
        return DAME_GGOBSTIP
        (
            Transaccion,
            "C",
            "PED",
            idioma.CultureInfo.Name,
            condiciones
        )
        .Select(p => new TipoObser
        (
            p.COD,
            p.DESCRIP
        )
        )
        .ToArray();
    }

    public IEnumerable<TipoObser> DameListaTiposObservacionProveedor
    (
        Condicion p_condicion,
        Ordenacion p_orden,
        int? p_pagina,
        int? p_elementos
    )
    {
        var condiciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_orden, p_pagina, p_elementos);
        // Null takes the place of the document code, so this call differs from the purchase-order
        // observation list only in its second argument.
        return DAME_GGOBSTIP
        (
            Transaccion,
            "C",
            null,
            idioma.CultureInfo.Name,
            condiciones
        )
        .Select(p => new TipoObser
        (
            p.COD,
            p.DESCRIP
        )
        )
        .ToArray();
    }

    public IEnumerable<TipoObser> DameListaTiposObservacionAlbaranVenta
    (
        Condicion p_condicion,
        Ordenacion p_orden,
        int? p_pagina,
        int? p_elementos
    )
    {
        var condiciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_orden, p_pagina, p_elementos);
        // This is the only observation list that passes "V"; the other three pass "C".
        return DAME_GGOBSTIP
        (
            Transaccion,
            "V",
            "ALB",
            idioma.CultureInfo.Name,
            condiciones
        )
        .Select(p => new TipoObser
        (
            p.COD,
            p.DESCRIP
        )
        )
        .ToArray();
    }

    public IEnumerable<TipoObser> DameListaTiposObservacionAlbaranCompra
    (
        Condicion p_condicion,
        Ordenacion p_orden,
        int? p_pagina,
        int? p_elementos
    )
    {
        var condiciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_orden, p_pagina, p_elementos);
        // Same call as the purchase-order observation list but with "ALB". ToArray maps the
        // records now and returns a fixed array to the caller.
        return DAME_GGOBSTIP
        (
            Transaccion,
            "C",
            "ALB",
            idioma.CultureInfo.Name,
            condiciones
        )
        .Select(p => new TipoObser
        (
            p.COD,
            p.DESCRIP
        )
        )
        .ToArray();
    }
}
