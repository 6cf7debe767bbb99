namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_GACLASIFPAD.
    /// </summary>
    public interface IDAME_GACLASIFPAD
    {
        string? COD { get; }
        string? DESCRIP { get; }
        string? PADRE { get; }
    }
}
