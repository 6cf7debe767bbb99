namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_MONEDAS.
    /// </summary>
    public interface IDAME_MONEDAS
    {
        string? COD { get; }
        string? DESCRIP { get; }
    }
}
