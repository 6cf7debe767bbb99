using System.Collections.Generic;
using System.Data;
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
///   Contiene métodos de acceso a datos, relacionados con el mantenimiento de las <em>monedas</em> definidas en DALRAZO.
/// </summary>
/// <inheritdoc cref="IRepositorioDeMonedas"/>
[Repositorio(typeof(IRepositorioDeMonedas), ServiceLifetime.Scoped)]
public class RepositorioDeMonedas : IRepositorioDeMonedas
{
    // Atributos privados
    // ------------------
    private readonly IUnidadDeTrabajo unidadDeTrabajo;


    private readonly IdiomaDePeticion idioma;



    // Propiedades privadas
    // --------------------
    private IDbTransaction Transaccion
    {
        // This is taken from the unit of work on each access, so the query shares the transaction
        // of the current scoped unit of work.
        get { return this.unidadDeTrabajo.Transaccion; }
    }



    // Constructor
    // -----------
    /// <summary>
    ///   Construye un objeto <see cref="RepositorioDeMonedas"/>.
    /// </summary>
    ///
    /// <param name="p_unidadDeTrabajo">
    ///   La <em>unidad de trabajo</em> a utilizar.
    /// </param>
    /// <param name="p_idioma">Contiene los datos del idioma de la petición.</param>
    public RepositorioDeMonedas(IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma)
    {
        this.unidadDeTrabajo = p_unidadDeTrabajo;
        this.idioma = p_idioma;
    }



    /// <inheritdoc cref="IRepositorioDeMonedas.DameLista"/>
    public IEnumerable<IRepositorioDeMonedas.Moneda> DameLista(Condicion p_filtros,
                                                            Ordenacion p_orden,
                                                            int? p_pagina,
                                                            int? p_elementos)
    {
        // Filters, order and page go to the database together. This keeps paging consistent with
        // the filtered and sorted result.
        var opcionesListado = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);
         // Descriptions come back in the request's culture, taken from the injected request
         // language. Calling ToArray runs the query now, while the scoped transaction is still
         // open, so it is not deferred until after the scope ends.
         return DAME_MONEDAS(this.Transaccion, this.idioma.CultureInfo.Name, opcionesListado)
                .Select(p => new IRepositorioDeMonedas.Moneda(p.COD, p.DESCRIP))
                .ToArray();
    }
}
