namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_GXCLATIP.
    /// </summary>
    public interface IDAME_GXCLATIP
    {
        string? COD { get; }
        string? DESCRIP { get; }
        string? CODLIBRE_SN { get; }
        string? NUM_SN { get; }
        int? N_DIGITOS { get; }
        int? N_DECIM { get; }
        string? GXCLATIP_PAD { get; }
    }
}
