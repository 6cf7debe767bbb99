namespace Dalrazo.Filtros;

public static class UtilidadesFiltros
{
    /// <summary>
    /// LlamadasDalrazo.OpcionesListado as an extension of the filter.
    /// </summary>
    public static string OpcionesListado(this Condicion? p_filtros, Ordenacion? p_orden, int? p_pagina, int? p_elementos)
        => LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);

    /// <summary>
    /// Keeps the rows of the requested page of the loaded rows (page 2 of size 10 gives rows 11 to
    /// 20); with no page or size every row is kept.
    /// </summary>
    public static ListadoPaginado<T> DameListadoPaginado<T>(this IEnumerable<T> p_elementos, int? p_pagina, int? p_elementos_por_pagina)
    {
        IEnumerable<T> l_pagina = p_elementos;
        if (p_pagina is int l_numero && p_elementos_por_pagina is int l_tamano)
            l_pagina = l_pagina.Skip((l_numero - 1) * l_tamano).Take(l_tamano);
        return new ListadoPaginado<T>(l_pagina.ToArray(), p_pagina, p_elementos_por_pagina);
    }
}
