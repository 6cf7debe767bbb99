using Dalrazo.Api.Abstracciones.B2B.Modelos;

namespace Dalrazo.Api.Abstracciones.B2B.Servicios;

/// <summary>
/// The settings of each company that the host hands in to the module.
/// </summary>
public interface IServicioDeAjustes
{
    /// <summary>
    /// The DOCUMENTOS section of the company group and company.
    /// </summary>
    AjustesDeDocumentos Documentos(string? p_empgrupo_cod, string? p_emp_cod);
}
