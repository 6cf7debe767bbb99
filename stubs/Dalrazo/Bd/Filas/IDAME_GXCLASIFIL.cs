namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_GXCLASIFIL.
    /// </summary>
    public interface IDAME_GXCLASIFIL
    {
        string? CAMPO { get; }
        string? GXCLATIP_COD { get; }
        string? DESCRIP { get; }
        string? CODLIBRE_SN { get; }
        string? NUM_SN { get; }
        int? N_DIGITOS { get; }
        int? N_DECIM { get; }
        string? GXCLATIP_PAD { get; }
        string? GXCLASIF_COD { get; }
        string? DESCRIP_XXX { get; }
    }
}
