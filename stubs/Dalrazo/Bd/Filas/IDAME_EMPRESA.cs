namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_EMPRESA.
    /// </summary>
    public interface IDAME_EMPRESA
    {
        string? EMPGRUPO_COD { get; }
        string? EMPGRUPO_NOMBRE { get; }
        string? EMP_COD { get; }
        string? EMP_NOMBRE { get; }
    }
}
