/*
 * The constructor parses a call's options JSON once, and Aplica then filters the rows on every
 * filter field, sorts them with nulls first and pages them. Paging needs both pagina and
 * elementos. With carga it keeps the first pagina×elementos rows, so page 2 of 2 gives four rows.
 * Without carga it skips (pagina−1)×elementos rows and takes the next elementos.
 */
using System.Globalization;
using System.Text.Json;

namespace Dalrazo.Bd.Llamadas;

/// <summary>
/// Stand-in for the packages' reading of a call's options text: the JSON that the module's
/// LlamadasDalrazo writes, {"filtro":{campo:valor},"orden":{"campo","descendente"},"pagina","elementos","carga"}.
/// Filter fields match row columns by name; a load ("carga") keeps the rows up to the end of the page.
/// </summary>
public sealed class OpcionesDeLlamada
{
    public Dictionary<string, string> Filtro { get; } = new(StringComparer.OrdinalIgnoreCase);
    public string? Orden { get; }
    public bool Descendente { get; }
    public int? Pagina { get; }
    public int? Elementos { get; }
    public bool Carga { get; }

    public OpcionesDeLlamada(string? p_opciones)
    {
        if (string.IsNullOrEmpty(p_opciones))
            return;
        var l_raiz = JsonDocument.Parse(p_opciones).RootElement;
        if (l_raiz.TryGetProperty("filtro", out var l_filtro) && l_filtro.ValueKind == JsonValueKind.Object)
            foreach (var l_campo in l_filtro.EnumerateObject())
                this.Filtro[l_campo.Name] = l_campo.Value.ToString();
        if (l_raiz.TryGetProperty("orden", out var l_orden) && l_orden.ValueKind == JsonValueKind.Object)
        {
            this.Orden = l_orden.GetProperty("campo").GetString();
            this.Descendente = l_orden.GetProperty("descendente").GetBoolean();
        }
        this.Pagina = Entero(l_raiz, "pagina");
        this.Elementos = Entero(l_raiz, "elementos");
        this.Carga = l_raiz.TryGetProperty("carga", out var l_carga) && l_carga.ValueKind == JsonValueKind.True;
    }

    private static int? Entero(JsonElement p_raiz, string p_nombre)
        => p_raiz.TryGetProperty(p_nombre, out var l_valor) && l_valor.ValueKind == JsonValueKind.Number ? l_valor.GetInt32() : null;

    /// <summary>
    /// Filters, orders and pages the rows as the options ask.
    /// </summary>
    public IEnumerable<Fila> Aplica(IEnumerable<Fila> p_filas)
    {
        var l_filas = p_filas.Where(f => this.Filtro.All(c => Iguales(f.Valor(c.Key), c.Value)));
        if (this.Orden is string l_campo)
            l_filas = this.Descendente
                ? l_filas.OrderByDescending(f => f.Valor(l_campo), Comparador.Instancia)
                : l_filas.OrderBy(f => f.Valor(l_campo), Comparador.Instancia);
        if (this.Pagina is int l_pagina && this.Elementos is int l_elementos)
            l_filas = this.Carga ? l_filas.Take(l_pagina * l_elementos) : l_filas.Skip((l_pagina - 1) * l_elementos).Take(l_elementos);
        return l_filas.ToArray();
    }

    /// <summary>
    /// A column value equals a filter text when both read as the same number, date or text.
    /// </summary>
    public static bool Iguales(object? p_valor, string? p_texto)
    {
        if (p_valor is null || p_texto is null)
            return p_valor is null && string.IsNullOrEmpty(p_texto);
        if (p_valor is decimal or int or long or double
            && decimal.TryParse(p_texto, NumberStyles.Number, CultureInfo.InvariantCulture, out var l_numero))
            return Convert.ToDecimal(p_valor, CultureInfo.InvariantCulture) == l_numero;
        if (p_valor is DateTime l_fecha)
            return DateTime.TryParse(p_texto, CultureInfo.InvariantCulture, out var l_otra) && l_fecha == l_otra;
        return string.Equals(Convert.ToString(p_valor, CultureInfo.InvariantCulture), p_texto, StringComparison.OrdinalIgnoreCase);
    }

    private sealed class Comparador : IComparer<object?>
    {
        public static readonly Comparador Instancia = new();

        public int Compare(object? x, object? y)
        {
            if (x is null || y is null)
                return (x is null ? 0 : 1) - (y is null ? 0 : 1);
            if (x is IComparable l_x && x.GetType() == y.GetType())
                return l_x.CompareTo(y);
            return string.Compare(Convert.ToString(x, CultureInfo.InvariantCulture), Convert.ToString(y, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
        }
    }
}
