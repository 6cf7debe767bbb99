using System.Text.Json;

namespace Dalrazo.Jsons.Modelos;

/// <summary>
/// One RFC 6902 operation: op ("add", "remove", "replace", "test" …), path and value.
/// </summary>
public sealed record JsonPatchOperacion(string op, string path, JsonElement? value = null);
