using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;

namespace Dalrazo.Ejemplo;

/// <summary>
/// Stand-in for the API host's environment, handed to the modules' ConfiguraAplicacion.
/// </summary>
public sealed class EntornoDeEjemplo : IHostEnvironment
{
    public string EnvironmentName { get; set; } = "Development";
    public string ApplicationName { get; set; } = "Dalrazo.Ejemplo";
    public string ContentRootPath { get; set; } = AppContext.BaseDirectory;
    public IFileProvider ContentRootFileProvider { get; set; } = new NullFileProvider();
}
