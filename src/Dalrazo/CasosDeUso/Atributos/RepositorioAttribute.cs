using Microsoft.Extensions.DependencyInjection;

namespace Dalrazo.CasosDeUso.Atributos;

/// <summary>
/// Marks a repository for registration under its interface with the given lifetime.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class RepositorioAttribute : Attribute
{
    public Type Interfaz { get; }
    public ServiceLifetime Duracion { get; }

    public RepositorioAttribute(Type p_interfaz, ServiceLifetime p_duracion = ServiceLifetime.Scoped)
    {
        this.Interfaz = p_interfaz;
        this.Duracion = p_duracion;
    }
}
