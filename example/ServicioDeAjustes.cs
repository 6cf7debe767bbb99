using Dalrazo.Api.Abstracciones.B2B.Modelos;
using Dalrazo.Api.Abstracciones.B2B.Servicios;
using Microsoft.Extensions.Configuration;

namespace Dalrazo.Ejemplo;

/// <summary>
/// Stand-in for the API host's settings service: each company's settings come from the example's own
/// appsettings.json, under DOCUMENTOS:{group}:{company}; a company with none gets empty settings.
/// </summary>
public sealed class ServicioDeAjustes : IServicioDeAjustes
{
    private readonly IConfiguration configuracion;

    public ServicioDeAjustes(IConfiguration p_configuracion)
    {
        this.configuracion = p_configuracion;
    }

    public AjustesDeDocumentos Documentos(string? p_empgrupo_cod, string? p_emp_cod)
        => this.configuracion.GetSection("DOCUMENTOS").GetSection(p_empgrupo_cod ?? string.Empty).GetSection(p_emp_cod ?? string.Empty).Get<AjustesDeDocumentos>() ?? new();
}
