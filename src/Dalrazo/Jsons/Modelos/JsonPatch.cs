using System.Text.Json;

namespace Dalrazo.Jsons.Modelos;

public static class JsonPatch
{
    private static readonly JsonSerializerOptions opciones = new() { PropertyNameCaseInsensitive = true };

    /// <summary>
    /// For one path: whether an add, replace or remove sets it (hayValor), the previous value that a
    /// test operation on the same path expects (error) and the value it sets (valor, default for a remove).
    /// </summary>
    public static (bool hayValor, T? error, T? valor) Extrae<T>(JsonPatchOperacion[] p_operaciones, string p_path)
    {
        var l_operaciones = (p_operaciones ?? []).Where(o => string.Equals(o.path, p_path, StringComparison.OrdinalIgnoreCase)).ToArray();
        var l_cambio = l_operaciones.LastOrDefault(o => o.op is "add" or "replace" or "remove");
        var l_prueba = l_operaciones.FirstOrDefault(o => o.op == "test");
        return (l_cambio is not null, Valor<T>(l_prueba), l_cambio?.op == "remove" ? default : Valor<T>(l_cambio));
    }

    private static T? Valor<T>(JsonPatchOperacion? p_operacion)
        => p_operacion?.value is JsonElement l_valor && l_valor.ValueKind != JsonValueKind.Null
            ? l_valor.Deserialize<T>(opciones)
            : default;
}
