/*
 * An exception that hands an optional message, null by default, to its base.
 */
namespace Dalrazo.CasosDeUso.Excepciones;

public class ParametrosIncorrectosException : Exception
{
    public ParametrosIncorrectosException(string? p_mensaje = null) : base(p_mensaje) { }
}
