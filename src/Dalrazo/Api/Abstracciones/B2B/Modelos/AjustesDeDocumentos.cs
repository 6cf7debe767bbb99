namespace Dalrazo.Api.Abstracciones.B2B.Modelos;

/// <summary>
/// The DOCUMENTOS settings section of a company.
/// </summary>
public sealed class AjustesDeDocumentos
{
    public AjustesDeMotivosRechazo MotivosRechazo { get; set; } = new();
}
