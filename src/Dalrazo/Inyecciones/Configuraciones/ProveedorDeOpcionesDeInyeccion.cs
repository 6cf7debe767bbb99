using Microsoft.Extensions.DependencyInjection;

namespace Dalrazo.Inyecciones.Configuraciones;

/// <summary>
/// What a module's ConfiguraServicios gets to register its services in.
/// </summary>
public sealed record ProveedorDeOpcionesDeInyeccion(IServiceCollection Servicios);
