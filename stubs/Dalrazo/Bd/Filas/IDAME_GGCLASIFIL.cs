namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_GGCLASIFIL.
    /// </summary>
    public interface IDAME_GGCLASIFIL
    {
        string? CAMPO { get; }
        string? GGCLATIP_COD { get; }
        string? DESCRIP { get; }
        string? CODLIBRE_SN { get; }
        string? NUM_SN { get; }
        int? N_DIGITOS { get; }
        int? N_DECIM { get; }
        string? GGCLATIP_PAD { get; }
        string? GGCLASIF_COD { get; }
        string? DESCRIP_CLI { get; }
    }
}
