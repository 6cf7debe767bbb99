/*
 * An exception that hands an optional message, null by default, to its base.
 */
namespace Dalrazo.CasosDeUso.Excepciones;

public class NoExisteException : Exception
{
    public NoExisteException(string? p_mensaje = null) : base(p_mensaje) { }
}
