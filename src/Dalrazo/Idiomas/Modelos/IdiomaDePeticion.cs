using System.Globalization;

namespace Dalrazo.Idiomas.Modelos;

/// <summary>
/// The language of the request; CultureInfo.Name (for example "es-ES") goes to every package call.
/// </summary>
public sealed record IdiomaDePeticion(CultureInfo CultureInfo);
