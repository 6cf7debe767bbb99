namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_ESTADOS_PERM.
    /// </summary>
    public interface IDAME_ESTADOS_PERM
    {
        string? COD { get; }
        string? DESCRIP { get; }
    }
}
