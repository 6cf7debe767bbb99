namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_CFESTADOS.
    /// </summary>
    public interface IDAME_CFESTADOS
    {
        string? COD { get; }
        string? DESCRIP { get; }
    }
}
