namespace Dalrazo.Utilidades;

/// <summary>
/// An e-mail address as a value; converts explicitly to and from its text.
/// </summary>
public readonly record struct Email(string Valor)
{
    public static explicit operator Email(string? p_texto) => new(p_texto ?? string.Empty);

    public static explicit operator string(Email p_email) => p_email.Valor;

    public override string ToString() => this.Valor;
}
