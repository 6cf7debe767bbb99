/*
 * Lists users from DAME_LISTA_USUARIOS in CS_B2X_PKG as code and name pairs. Filter, ordering and
 * paging become one options string, and the query runs in the unit-of-work transaction. Unlike the
 * other repositories here, it takes no request language, so no culture name is sent.
 */
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using CS_B2X_PKG = Dalrazo.Bd.Cs_b2x_pkg;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios;

[Repositorio(typeof(IRepositorioDeUsuariosDalrazo), Microsoft.Extensions.DependencyInjection.ServiceLifetime.Scoped)]
public class RepositorioDeUsuariosDalrazo : IRepositorioDeUsuariosDalrazo
{
    private readonly Bd.Servicios.IUnidadDeTrabajo unidadDeTrabajo;

    /// <summary>
    /// Read on each access, so the query joins the transaction current at call time.
    /// </summary>
    private IDbTransaction Transaccion => this.unidadDeTrabajo.Transaccion;

    public RepositorioDeUsuariosDalrazo
    (
        Bd.Servicios.IUnidadDeTrabajo p_unidadDeTrabajo
    ) : base()
    {
        this.unidadDeTrabajo = p_unidadDeTrabajo;
    }

    public IEnumerable<IRepositorioDeUsuariosDalrazo.UsuariosDalrazo> DameListaUsuariosDalrazo
    (
        Condicion p_filtros,
        Ordenacion p_orden,
        int? p_pagina,
        int? p_elementos
    )
    {
        string mOpciones = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);

        // ToArray reads every row before the method returns.
        return CS_B2X_PKG.DAME_LISTA_USUARIOS(this.Transaccion, mOpciones).Select
        (
            p_registro =>
                new IRepositorioDeUsuariosDalrazo.UsuariosDalrazo
                (
                    p_registro.COD,
                    p_registro.NOMBRE
                )
        ).ToArray();
    }

}
