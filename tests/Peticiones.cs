using Dalrazo.Api.Abstracciones.B2B.Modelos;
using Dalrazo.Ejemplo;
using Dalrazo.Modelos;
using Microsoft.Extensions.DependencyInjection;

namespace Dalrazo.Pruebas;

/// <summary>
/// Requests through the example host's composition, each on a fresh stand-in database.
/// </summary>
public static class Peticiones
{
    public static readonly UsuarioDePeticion Administrador = new(new IdUsuario("admin@ejemplo.es"), "A", "ADMIN", null, null, null);
    public static readonly UsuarioDePeticion Cliente = new(new IdUsuario("cliente@ejemplo.es"), "C", "CLI1001", 1001, null, 1001);
    public static readonly UsuarioDePeticion Agente = new(new IdUsuario("agente@ejemplo.es"), "S", "AGE10", null, 10, 10);

    /// <summary>
    /// The services of one request of the given user (the administrator when none).
    /// </summary>
    public static IServiceProvider Abre(UsuarioDePeticion? p_usuario = null, string p_cultura = "es-ES")
        => Anfitrion.Compone().Peticion(p_usuario ?? Administrador, p_cultura).ServiceProvider;

    public static T Repositorio<T>(UsuarioDePeticion? p_usuario = null) where T : notnull
        => Abre(p_usuario).GetRequiredService<T>();
}
