namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_GGCLASIFPAD.
    /// </summary>
    public interface IDAME_GGCLASIFPAD
    {
        string? COD { get; }
        string? DESCRIP { get; }
        string? PADRE { get; }
    }
}
