using System.Text.Json;

namespace Dalrazo.Filtros;

/// <summary>
/// Writes the options text (JSON) that every package call takes: filter, order, page and size.
/// </summary>
public static class LlamadasDalrazo
{
    /// <summary>
    /// Options for a listing paged by the package itself: it returns only the requested page.
    /// </summary>
    public static string OpcionesListado(Condicion? p_filtros, Ordenacion? p_orden = null, int? p_pagina = null, int? p_elementos = null)
        => Opciones(p_filtros, p_orden, p_pagina, p_elementos, false);

    /// <summary>
    /// Options for a load that DameListadoPaginado pages afterwards: the package returns the rows up
    /// to the end of the requested page, and the same page and size cut that page out of them.
    /// </summary>
    public static string OpcionesCarga(Condicion? p_filtros, Ordenacion? p_orden, int? p_pagina, int? p_elementos)
        => Opciones(p_filtros, p_orden, p_pagina, p_elementos, true);

    private static string Opciones(Condicion? p_condicion, Ordenacion? p_orden, int? p_pagina, int? p_elementos, bool p_carga)
        => JsonSerializer.Serialize(new
        {
            filtro = p_condicion?.Campos ?? new Dictionary<string, string>(),
            orden = p_orden is null ? null : new { campo = p_orden.Campo, descendente = p_orden.Descendente },
            pagina = p_pagina,
            elementos = p_elementos,
            carga = p_carga
        });
}
