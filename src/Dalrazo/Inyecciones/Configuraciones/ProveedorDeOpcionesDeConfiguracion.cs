using Microsoft.Extensions.Configuration;

namespace Dalrazo.Inyecciones.Configuraciones;

/// <summary>
/// What a module's ConfiguraAplicacion gets to add configuration sources to.
/// </summary>
public sealed record ProveedorDeOpcionesDeConfiguracion(IConfigurationBuilder Configuracion);
