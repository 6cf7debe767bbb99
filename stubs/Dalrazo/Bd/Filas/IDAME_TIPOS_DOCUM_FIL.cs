namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_TIPOS_DOCUM_FIL.
    /// </summary>
    public interface IDAME_TIPOS_DOCUM_FIL
    {
        string? COD { get; }
        string? DESCRIP { get; }
    }
}
