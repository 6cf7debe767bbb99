namespace Dalrazo.Filtros;

/// <summary>
/// One page of a listing, with the page and size it was asked for (null when no paging was asked).
/// </summary>
public sealed record ListadoPaginado<T>(IReadOnlyList<T> Elementos, int? Pagina, int? ElementosPorPagina);
