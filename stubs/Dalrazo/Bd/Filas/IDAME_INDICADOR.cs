namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_INDICADOR.
    /// </summary>
    public interface IDAME_INDICADOR
    {
        decimal? VALOR { get; }
    }
}
