namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_CAPITULOS.
    /// </summary>
    public interface IDAME_CAPITULOS
    {
        int? CAPITULO { get; }
        string? DESCRIP { get; }
        decimal? IMPORTE { get; }
    }
}
