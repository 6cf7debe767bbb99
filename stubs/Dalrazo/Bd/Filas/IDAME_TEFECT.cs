namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_TEFECT.
    /// </summary>
    public interface IDAME_TEFECT
    {
        string? COD { get; }
        string? DESCRIP { get; }
    }
}
