namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_GXCLASIF.
    /// </summary>
    public interface IDAME_GXCLASIF
    {
        string? COD { get; }
        string? DESCRIP { get; }
    }
}
