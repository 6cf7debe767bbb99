namespace Dalrazo.Api.Abstracciones.B2B.Modelos;

/// <summary>
/// Where the rejection reasons come from: the customer classification type whose values they are.
/// </summary>
public sealed class AjustesDeMotivosRechazo
{
    public string? Clatip { get; set; }
}
