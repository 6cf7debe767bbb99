/*
 * Reads filter definitions and their selectable values from two Cs_b2x_pkg routines,
 * DAME_GACLASIFIL and DAME_GACLASIFPAD. Each call runs on the unit of work's current transaction
 * and passes the request culture's name. DameLista returns the filter fields sorted by CAMPO.
 * DameValores takes a field code as p_campo and returns that field's values with their parent
 * codes. Both copy the rows into the interface's records and materialize them with ToArray before
 * returning.
 */
using System.Data;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using static Dalrazo.Bd.Cs_b2x_pkg;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Idiomas.Modelos;
using Microsoft.Extensions.DependencyInjection;
using System.Linq;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios;

//Interfaz: Abstracciones/B2B/Repositorios/IRepositorioDeFiltrosConsumosCliente.cs

[Repositorio(typeof(IRepositorioDeFiltrosConsumosCliente), ServiceLifetime.Scoped)]
public class RepositorioDeFiltrosConsumosCliente : IRepositorioDeFiltrosConsumosCliente
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IdiomaDePeticion idioma;
    /// <summary>
    /// This is read on every access rather than stored at construction, so each query uses whatever
    /// transaction the unit of work holds at the moment of the call.
    /// </summary>
    private IDbTransaction Transaccion => unidadDeTrabajo.Transaccion;

    public RepositorioDeFiltrosConsumosCliente(IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma)
    {
        unidadDeTrabajo = p_unidadDeTrabajo;
        idioma = p_idioma;
    }

    public IEnumerable<IRepositorioDeFiltrosConsumosCliente.Filtro> DameLista(string p_empgrupo_cod,
        string p_emp_cod)
    {
        var numHojas = 6; // Número máximo de hojas del árbol de filtros.

        // ToArray runs the ordering and projection here, so callers receive a fixed array instead
        // of a deferred sequence over the routine's result. Sorting by CAMPO makes the field order
        // stable whatever order the rows arrive in.
        return DAME_GACLASIFIL(Transaccion, p_empgrupo_cod, p_emp_cod, idioma.CultureInfo.Name, numHojas)
            .OrderBy(p => p.CAMPO)
            .Select(p => new IRepositorioDeFiltrosConsumosCliente.Filtro(
                p_campo: p.CAMPO,
                p_gaclatip_cod: p.GACLATIP_COD,
                p_descrip: p.DESCRIP,
                p_codlibre_sn: p.CODLIBRE_SN,
                p_num_sn: p.NUM_SN,
                p_n_digitos: p.N_DIGITOS,
                p_n_decim: p.N_DECIM,
                p_gaclatip_pad: p.GACLATIP_PAD,
                p_gaclasif_cod: p.GACLASIF_COD,
                p_descrip_art: p.DESCRIP_ART
            ))
            .ToArray();
    }

    public IEnumerable<IRepositorioDeFiltrosConsumosCliente.Valor> DameValores(string p_empgrupo_cod,
        string p_emp_cod, string p_campo, Condicion p_filtros, int? p_pagina, int? p_elementos)
    {
        // Ordering is passed as null here, so only the condition and the paging arguments shape
        // the options string. A null page or element count is forwarded unchanged.
        string p_opciones = LlamadasDalrazo.OpcionesListado(p_filtros, null, p_pagina, p_elementos);

        var filtrosIdiomaActual = DAME_GACLASIFPAD(Transaccion, p_empgrupo_cod, p_emp_cod, idioma.CultureInfo.Name,
            p_campo, p_opciones);
        // The parent code is carried over, so the values can be arranged under their parents.
        return filtrosIdiomaActual.Select(p => new IRepositorioDeFiltrosConsumosCliente.Valor(
            p_cod: p.COD,
            p_descrip: p.DESCRIP,
            p_padre: p.PADRE)).ToArray();
    }
}
