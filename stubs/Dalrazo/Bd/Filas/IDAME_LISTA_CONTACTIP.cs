namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_LISTA_CONTACTIP.
    /// </summary>
    public interface IDAME_LISTA_CONTACTIP
    {
        string? CONTACTO { get; }
    }
}
