namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_CLASIFART.
    /// </summary>
    public interface IDAME_CLASIFART
    {
        string? COD { get; }
        string? DESCRIP { get; }
        string? IMAGEN { get; }
    }
}
