/*
 * Implements IModulo with two empty hooks, so calling either one changes neither the application
 * options nor the injection options, whatever environment is passed.
 */
using Dalrazo.Inyecciones.Configuraciones;
using Dalrazo.Inyecciones.Modelos;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;

namespace Dalrazo.Api.ProcesosDalrazo.B2B;

public class Modulo : IModulo
{
    public void ConfiguraAplicacion(ProveedorDeOpcionesDeConfiguracion p_opciones, IHostEnvironment p_entorno)
    { }

    public void ConfiguraServicios(ProveedorDeOpcionesDeInyeccion p_opciones, IConfiguration p_configuracion, string p_entorno)
    { }
}
