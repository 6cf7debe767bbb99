using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Api.Abstracciones.B2B.Servicios;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Filtros;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios;

/// <summary>
///   Contiene métodos de acceso a datos, relacionados con el mantenimiento de los <em>motivos de rechazo</em> definidos en DALRAZO.
/// </summary>
/// <inheritdoc cref="IRepositorioDeMotivosDeRechazo"/>
[Repositorio(typeof(IRepositorioDeMotivosDeRechazo), ServiceLifetime.Scoped)]
public class RepositorioDeMotivosDeRechazo: IRepositorioDeMotivosDeRechazo
{
    // Atributos privados
    // ------------------
    private readonly IRepositorioDeValoresClasificacionCliente repositorioDeClasificaciones;

    /// <summary>
    /// Settings are looked up on each call, not when the repository is built. The classification
    /// type therefore depends on the company passed to each request.
    /// </summary>
    private readonly IServicioDeAjustes ajustes;



    // Constructor
    // -----------
    /// <summary>
    ///   Construye un objeto <see cref="RepositorioDeMotivosDeRechazo"/>.
    /// </summary>
    ///
    /// <param name="p_repositorioDeClasificaciones">
    ///   El repositorio de valores de clasificación de cliente a utilizar.
    /// </param>
    /// <param name="p_ajustes">
    ///   El servicio de ajustes a utilizar.
    /// </param>
    public RepositorioDeMotivosDeRechazo(IRepositorioDeValoresClasificacionCliente p_repositorioDeClasificaciones, IServicioDeAjustes p_ajustes)
    {
        // This repository keeps no transaction of its own. All data access goes through the
        // classification repository.
        this.repositorioDeClasificaciones = p_repositorioDeClasificaciones;
        this.ajustes = p_ajustes;
    }

    /// <inheritdoc cref="IRepositorioDeMotivosDeRechazo.DameLista"/>
     public IEnumerable<IRepositorioDeMotivosDeRechazo.MotivoDeRechazo> DameLista(
         string? p_empgrupo_cod,
         string? p_emp_cod,
         Condicion? p_filtros,
         Ordenacion? p_orden,
         int? p_pagina,
         int? p_elementos)
     {
         // The classification type is read per company group and company, so each company can
         // point at a different set of rejection reasons.
         string? clatip = this.ajustes.Documentos(p_empgrupo_cod, p_emp_cod).MotivosRechazo.Clatip;
        // A missing or empty setting is a configuration error, not an empty list. It raises
        // ParametrosIncorrectosException so the caller is not left with an empty result that looks
        // valid.
        if (string.IsNullOrEmpty(clatip))
            throw new ParametrosIncorrectosException("No se ha definido tipo de clasifición para los motivo de rechazo en ajustes (ver en sección DOCUMENTOS, /MotivosReclazo/clatip)");
        else
            return this.repositorioDeClasificaciones.DameLista(clatip, p_filtros, p_orden, p_pagina, p_elementos)
                    .Select(p => new IRepositorioDeMotivosDeRechazo.MotivoDeRechazo(p.Cod, p.Descrip))
                    .ToArray();
     }
}
