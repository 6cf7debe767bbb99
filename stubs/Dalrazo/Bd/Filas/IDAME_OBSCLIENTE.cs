namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_OBSCLIENTE.
    /// </summary>
    public interface IDAME_OBSCLIENTE
    {
        string? GGOBSTIP_COD { get; }
        string? DESCRIP { get; }
        string? COMENTARIO { get; }
    }
}
