namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_GAART_IMAGEN.
    /// </summary>
    public interface IDAME_GAART_IMAGEN
    {
        string? FICHERO { get; }
        string? DESCRIPCION { get; }
        string? OBSERVACION { get; }
    }
}
