namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_LISTA_USUARIOS.
    /// </summary>
    public interface IDAME_LISTA_USUARIOS
    {
        string? COD { get; }
        string? NOMBRE { get; }
    }
}
