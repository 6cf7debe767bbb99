/*
 * Declares lookups of settings categories and of document, state and observation types. Each is
 * returned as a list of small code-and-description records.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeAjustes
{
    /// <summary>
    /// Category and section pairs, returned by DameLista, which takes no filter, order or paging
    /// arguments.
    /// </summary>
    public record Ajustes(string? Categoria, string? Seccion);

    /// <summary>
    /// TipoDocumento is shared by the sales-offer and sales-order type lists and by the three
    /// purchase type lists.
    /// </summary>
    public record TipoDocumento(string? Cod, string? Descrip);

    public record TiposEstadosB2b(string? Cod, string? Descrip);

    public record TipoEstadoDalrazo(string? Cod, string? Descrip);

    public record TipoObser(string? Cod, string? Descrip);

    IEnumerable<Ajustes> DameLista();

    /// <summary>
    /// Sales type and state lists take both group and company codes, while the purchase type lists
    /// below take only the group.
    /// </summary>
    IEnumerable<TipoDocumento> DameListaTiposOfertasVenta(string p_empgrupo_cod, string p_emp_cod, Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    IEnumerable<TipoDocumento> DameListaTiposPedidoVenta(string p_empgrupo_cod, string p_emp_cod, Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    /// <summary>
    /// Both sales state lists return TiposEstadosB2b, while the purchase state list returns
    /// TipoEstadoDalrazo.
    /// </summary>
    IEnumerable<TiposEstadosB2b> DameListaTiposEstadosPedidoVenta(string p_empgrupo_cod, string p_emp_cod, Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    IEnumerable<TiposEstadosB2b> DameListaTiposEstadosOfertaVenta(string p_empgrupo_cod, string p_emp_cod, Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    IEnumerable<TipoDocumento> DameListaTiposAlbaranCompra(string p_empgrupo_cod, Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    IEnumerable<TipoDocumento> DameListaTiposPedidoCompra(string p_empgrupo_cod, Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    IEnumerable<TipoDocumento> DameListaTiposFacturaCompra(string p_empgrupo_cod, Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    /// <summary>
    /// The purchase state list and the four observation type lists take no group or company code,
    /// only filter, order and optional paging.
    /// </summary>
    IEnumerable<TipoEstadoDalrazo> DameListaTiposEstadoCompra(Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    IEnumerable<TipoObser> DameListaTiposObservacionPedidoCompra(Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    IEnumerable<TipoObser> DameListaTiposObservacionProveedor(Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    IEnumerable<TipoObser> DameListaTiposObservacionAlbaranVenta(Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    IEnumerable<TipoObser> DameListaTiposObservacionAlbaranCompra(Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos);
}
