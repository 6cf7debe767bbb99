using System.Text.RegularExpressions;

namespace Dalrazo.Filtros;

/// <summary>
/// A listing filter: the field and value pairs of a filter text such as (campo:'valor',campo2:'valor2');
/// a quote inside a value is written twice.
/// </summary>
public sealed class Condicion
{
    private static readonly Regex par = new(@"(\w+)\s*:\s*'((?:[^']|'')*)'");

    public IReadOnlyDictionary<string, string> Campos { get; }

    private Condicion(IReadOnlyDictionary<string, string> p_campos)
    {
        this.Campos = p_campos;
    }

    /// <summary>
    /// Reads every campo:'valor' pair of the text; a field named twice keeps its last value.
    /// </summary>
    public static Condicion Crea(string filtro)
    {
        var l_campos = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (Match l_par in par.Matches(filtro ?? string.Empty))
            l_campos[l_par.Groups[1].Value] = l_par.Groups[2].Value.Replace("''", "'");
        return new Condicion(l_campos);
    }

    /// <summary>
    /// A value as it goes between the quotes of a filter text: each quote written twice.
    /// </summary>
    public static string? Escapa(string? p_valor) => p_valor?.Replace("'", "''");
}
