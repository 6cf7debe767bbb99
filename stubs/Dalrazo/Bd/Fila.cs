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

    /// <summary>
    /// The column's text in the language ("en-GB" reads DESCRIP_en) when the row has it, else the column's.
    /// </summary>
    public object? Descripcion(string? p_idioma, string p_columna = "DESCRIP")
        => this.Valor(p_columna + "_" + p_idioma?.Split('-')[0]) ?? this.Valor(p_columna);

    /// <summary>
    /// Sets the column to the new value when its flag is "S", as the updates do for a patched field.
    /// </summary>
    public Fila Cambia(string p_columna, object? p_valor, string? p_sn)
    {
        if (p_sn == "S")
            this[p_columna] = p_valor;
        return this;
    }
}
