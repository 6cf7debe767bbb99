/*
 * Builds the service provider with Anfitrion.Compone and opens one request scope for an ADMIN user
 * with no customer, agent or partner code. It then prints two lists read through the countries
 * repository. The using declarations dispose the scope before the provider, so the request's
 * scoped services end while the provider is still alive.
 */
using Dalrazo.Api.Abstracciones.B2B.Modelos;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Filtros;
using Dalrazo.Modelos;
using Microsoft.Extensions.DependencyInjection;

namespace Dalrazo.Ejemplo;

/// <summary>
/// Runs one request through the host's composition and prints what the stand-in computed.
/// </summary>
public static class Programa
{
    public static void Main()
    {
        using var l_proveedor = Anfitrion.Compone();
        using var l_peticion = l_proveedor.Peticion(new UsuarioDePeticion(new IdUsuario("admin@ejemplo.es"), "A", "ADMIN", null, null, null));
        // The repository comes from the request scope, not the root provider, so any scoped
        // services it takes are those Peticion filled in.
        var l_paises = l_peticion.ServiceProvider.GetRequiredService<IRepositorioDePaises>();

        Console.WriteLine("Países, por nombre:");
        foreach (var l_pais in l_paises.DameLista(Condicion.Crea("()"), new Ordenacion("paises_nom"), 1, 10))
            Console.WriteLine($"  {l_pais.Paises_cod} {l_pais.Paises_nom}");

        Console.WriteLine("Poblaciones de ES/28, por nombre, página 1 de 2:");
        foreach (var l_poblacion in l_paises.DameListaDePoblaciones("ES", "28", Condicion.Crea("()"), new Ordenacion("poblac_nom"), 1, 2))
            Console.WriteLine($"  {l_poblacion.Poblac_cod} {l_poblacion.Poblac_nom} {l_poblacion.Cod_postal}");
    }
}
