namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_TIPOS_DOCUM.
    /// </summary>
    public interface IDAME_TIPOS_DOCUM
    {
        string? COD { get; }
        string? DESCRIP { get; }
        string? GGESTADO_COD { get; }
        string? GGESTADO_DESC { get; }
    }
}
