namespace Dalrazo.Bd;

/// <summary>
/// Stand-in for the ERP's Oracle database: one row of an in-memory table, its columns by name in
/// any case.
/// </summary>
public sealed class Fila : Dictionary<string, object?>
{
    public Fila() : base(StringComparer.OrdinalIgnoreCase) { }

    public Fila(IDictionary<string, object?> p_columnas) : base(p_columnas, StringComparer.OrdinalIgnoreCase) { }

    /// <summary>
    /// The column's value, null when the row has no such column.
    /// </summary>
    public object? Valor(string p_columna) => this.TryGetValue(p_columna, out var l_valor) ? l_valor : null;
}
