using System.Globalization;
using System.Data;
using System.Reflection;
using Dalrazo.Api.Abstracciones.B2B.Modelos;
using Dalrazo.Api.ProcesosDalrazo.B2B;
using Dalrazo.Bd;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Idiomas.Configuraciones;
using Dalrazo.Idiomas.Modelos;
using Dalrazo.Inyecciones.Configuraciones;
using Dalrazo.Inyecciones.Modelos;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Dalrazo.Ejemplo;

/// <summary>
/// Stand-in for the API host: does its part and no more. It loads the module, registers its
/// repositories and gives each request a unit of work on a stand-in database, its language and user.
/// </summary>
public static class Anfitrion
{
    /// <summary>
    /// The host's composition over a fresh stand-in database (seeded from semilla.json).
    /// </summary>
    public static ServiceProvider Compone()
    {
        var l_entorno = new EntornoDeEjemplo();
        var l_constructor = new ConfigurationBuilder().SetBasePath(AppContext.BaseDirectory).AddJsonFile("appsettings.json");
        var l_modulos = typeof(Modulo).Assembly.GetTypes()
            .Where(t => typeof(IModulo).IsAssignableFrom(t) && t is { IsClass: true, IsAbstract: false })
            .Select(t => (IModulo)Activator.CreateInstance(t)!)
            .ToArray();
        foreach (var l_modulo in l_modulos)
            l_modulo.ConfiguraAplicacion(new ProveedorDeOpcionesDeConfiguracion(l_constructor), l_entorno);
        IConfiguration l_configuracion = l_constructor.Build();

        IServiceCollection l_servicios = new ServiceCollection();
        l_servicios.AddSingleton(l_configuracion);
        foreach (var l_modulo in l_modulos)
            l_modulo.ConfiguraServicios(new ProveedorDeOpcionesDeInyeccion(l_servicios), l_configuracion, l_entorno.EnvironmentName);
        foreach (var l_tipo in typeof(Modulo).Assembly.GetTypes())
            if (l_tipo.GetCustomAttribute<RepositorioAttribute>() is RepositorioAttribute l_repositorio)
                l_servicios.Add(new ServiceDescriptor(l_repositorio.Interfaz, l_tipo, l_repositorio.Duracion));

        l_servicios.Configure<OpcionesDeIdiomas>(l_configuracion.GetSection("Idiomas"));
        l_servicios.AddSingleton<IDbConnection>(new ConexionEnMemoria());
        l_servicios.AddScoped<IUnidadDeTrabajo, UnidadDeTrabajo>();
        l_servicios.AddScoped<DatosDePeticion>();
        l_servicios.AddScoped(s => s.GetRequiredService<DatosDePeticion>().Usuario!);
        l_servicios.AddScoped(s => s.GetRequiredService<DatosDePeticion>().Idioma!);
        l_servicios.AddSingleton<Dalrazo.Api.Abstracciones.B2B.Servicios.IServicioDeAjustes, ServicioDeAjustes>();
        return l_servicios.BuildServiceProvider();
    }

    /// <summary>
    /// One request: a scope whose user and language are the given ones.
    /// </summary>
    public static IServiceScope Peticion(this IServiceProvider p_proveedor, UsuarioDePeticion p_usuario, string p_cultura = "es-ES")
    {
        var l_ambito = p_proveedor.CreateScope();
        var l_datos = l_ambito.ServiceProvider.GetRequiredService<DatosDePeticion>();
        l_datos.Usuario = p_usuario;
        l_datos.Idioma = new IdiomaDePeticion(CultureInfo.GetCultureInfo(p_cultura));
        return l_ambito;
    }
}
