namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_LISTA_CONTACTOS.
    /// </summary>
    public interface IDAME_LISTA_CONTACTOS
    {
        string? CONTACTIP_COD { get; }
        string? NOMBRE { get; }
        string? TELEFONO { get; }
        string? EMAIL { get; }
    }
}
