using System.Collections.Generic;
using System.Linq;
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
///   Contiene métodos de acceso a datos, relacionados con el mantenimiento de los <em>idiomas</em> definidos en DALRAZO.
/// </summary>
/// <inheritdoc cref="IRepositorioDeIdiomas"/>
[Repositorio(typeof(IRepositorioDeIdiomas), ServiceLifetime.Scoped)]
public class RepositorioDeIdiomas : IRepositorioDeIdiomas
{
    // Atributos privados
    // ------------------
    private readonly IUnidadDeTrabajo unidadDeTrabajo;


    private readonly IdiomaDePeticion idioma;

    

    /// <summary>
    /// The transaction is read from the unit of work on each access and never stored here. That way
    /// every call joins whatever transaction the unit of work holds at that moment.
    /// </summary>
    private System.Data.IDbTransaction transaccion { get { return this.unidadDeTrabajo.Transaccion; } }


    // Constructor
    // -----------
    /// <summary>
    ///   Construye un objeto <see cref="RepositorioDeIdiomas"/>.
    /// </summary>
    ///
    /// <param name="p_unidadDeTrabajo">
    ///   La <em>unidad de trabajo</em> a utilizar.
    /// </param>
    /// <param name="p_idioma">Contiene los datos del idioma de la petición.</param>
    public RepositorioDeIdiomas(IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma)
    {
        this.unidadDeTrabajo   = p_unidadDeTrabajo;
        this.idioma = p_idioma;
    }


    /// <inheritdoc cref="IRepositorioDeIdiomas.DameLista"/>
    public IEnumerable<IRepositorioDeIdiomas.Idioma> DameLista(
                                                      Condicion     p_filtros,
                                                      Ordenacion    p_orden,
                                                      int?          p_pagina,
                                                      int?          p_elementos)
    {
        // Null page or size values go to OpcionesListado unchanged, and it decides how to handle
        // them.
        var opciones = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);
        // The list comes back in the request's language, because the culture name (for example
        // "es-ES") is passed on every call. Filters, order and paging reach the database together,
        // so paging applies to rows that are already filtered and sorted.
        return DAME_IDIOMAS(transaccion, idioma.CultureInfo.Name, opciones)
                .Select(p => new IRepositorioDeIdiomas.Idioma(p.COD, p.DESCRIP))
                .ToArray();
    }
}
