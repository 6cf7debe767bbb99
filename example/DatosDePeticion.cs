using Dalrazo.Api.Abstracciones.B2B.Modelos;
using Dalrazo.Idiomas.Modelos;

namespace Dalrazo.Ejemplo;

/// <summary>
/// Stand-in for what the API host takes from each request: its user and language.
/// </summary>
public sealed class DatosDePeticion
{
    public UsuarioDePeticion? Usuario { get; set; }
    public IdiomaDePeticion? Idioma { get; set; }
}
