namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_ESTADOS.
    /// </summary>
    public interface IDAME_ESTADOS
    {
        string? COD { get; }
        string? DESCRIP { get; }
    }
}
