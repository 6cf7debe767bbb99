namespace Dalrazo.Filtros;

/// <summary>
/// The sort order the host takes from a request: one field, ascending unless Descendente.
/// </summary>
public sealed record Ordenacion(string Campo, bool Descendente = false);
