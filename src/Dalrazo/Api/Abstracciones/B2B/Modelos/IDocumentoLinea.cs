namespace Dalrazo.Api.Abstracciones.B2B.Modelos;

/// <summary>
/// What the line checks read of a document line: its number, article and first quantity.
/// </summary>
public interface IDocumentoLinea
{
    int N_lin { get; }
    string? Gaart_cod { get; }
    decimal? C_uni1 { get; }
}
