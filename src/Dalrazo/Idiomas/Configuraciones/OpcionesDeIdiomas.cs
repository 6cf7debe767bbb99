namespace Dalrazo.Idiomas.Configuraciones;

/// <summary>
/// The languages the host accepts, base ("es") and regional ("es-ES").
/// </summary>
public sealed class OpcionesDeIdiomas
{
    public string[] Aceptados { get; set; } = [];
}
