namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_AJUSTES.
    /// </summary>
    public interface IDAME_AJUSTES
    {
        string? CATEGORIA { get; }
        string? SECCION { get; }
    }
}
