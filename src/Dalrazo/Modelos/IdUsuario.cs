namespace Dalrazo.Modelos;

/// <summary>
/// A user's identifier: the e-mail the user signs in with.
/// </summary>
public sealed record IdUsuario(string Email)
{
    public override string ToString() => this.Email;
}
