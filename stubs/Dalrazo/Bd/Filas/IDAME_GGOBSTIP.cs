namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_GGOBSTIP.
    /// </summary>
    public interface IDAME_GGOBSTIP
    {
        string? COD { get; }
        string? DESCRIP { get; }
    }
}
