namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_CONSUMO_MESES (one month).
    /// </summary>
    public interface IDAME_CONSUMO_MESES
    {
        DateTime? FECHA { get; }
        decimal? CANTIDAD { get; }
    }
}
