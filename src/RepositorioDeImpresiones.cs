using System.Data;
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using static Dalrazo.Bd.Cs_b2x_pkg;
using Dalrazo.Bd.Llamadas;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Idiomas.Modelos;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios;

/// <summary>
///   Contiene métodos de acceso a datos, relacionados con el mantenimiento de las <em>impresiones</em> definidas en DALRAZO.
/// </summary>
/// <inheritdoc cref="IRepositorioDeImpresiones"/>
[Repositorio(typeof(IRepositorioDeImpresiones), ServiceLifetime.Scoped)]
public class RepositorioDeImpresiones: IRepositorioDeImpresiones
{
    // Atributos privados
    // ------------------
    private readonly IUnidadDeTrabajo unidadDeTrabajo;



    // Propiedades privadas
    // --------------------
    private IDbTransaction Transaccion
    {
        // This reads the unit of work's current transaction on each call. The template query
        // therefore runs inside the caller's scope and never opens its own transaction.
        get { return this.unidadDeTrabajo.Transaccion; }
    }



    // Constructor
    // -----------
    /// <summary>
    ///   Construye un objeto <see cref="RepositorioDeImpresiones"/>.
    /// </summary>
    ///
    /// <param name="p_unidadDeTrabajo">
    ///   La <em>unidad de trabajo</em> a utilizar.
    /// </param>
    public RepositorioDeImpresiones(IUnidadDeTrabajo p_unidadDeTrabajo)
    {
        // N.B.: no tiene p_unidadDeTrabajo.Dispose(), porque el repositorio va a emplear la unidad proporcionada y su
        //   ciclo de vida no debe estar ligado al del repositorio que ha sido llamado.
        this.unidadDeTrabajo = p_unidadDeTrabajo;
    }

    /// <inheritdoc cref="IRepositorioDeImpresiones.DameInforme"/>
    public IRepositorioDeImpresiones.Plantilla DameInforme(
                                                string? p_empgrupo_cod,
                                                string? p_emp_cod,
                                                string? p_modulo,
                                                string? p_tipoDocumento,
                                                string? p_opcion)
    {
    // The variable needs no initial value, since an out argument is always assigned by the callee.
    string xsl;
        // The fixed "V" argument is passed with every request, so callers cannot choose a
        // different value for it. The template comes back through the out parameter, not as a
        // return value.
        DAME_PLANTILLA(this.Transaccion, p_empgrupo_cod, p_emp_cod, p_modulo, p_tipoDocumento,
               p_opcion, "V", out xsl);
        // The template text is wrapped as it arrives, with no check for null or empty. A caller
        // that needs content must check it.
        return new IRepositorioDeImpresiones.Plantilla(xsl);
    }   
}
