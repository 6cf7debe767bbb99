namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_GXCLASIFPAD.
    /// </summary>
    public interface IDAME_GXCLASIFPAD
    {
        string? COD { get; }
        string? DESCRIP { get; }
        string? PADRE { get; }
    }
}
