namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_CLASIFART_CONT_P.
    /// </summary>
    public interface IDAME_CLASIFART_CONT_P : IDAME_CLASIFART
    {
        int? NUMART { get; }
    }
}
