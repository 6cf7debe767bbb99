namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_GACLASIFIL.
    /// </summary>
    public interface IDAME_GACLASIFIL
    {
        string? CAMPO { get; }
        string? GACLATIP_COD { get; }
        string? DESCRIP { get; }
        string? CODLIBRE_SN { get; }
        string? NUM_SN { get; }
        int? N_DIGITOS { get; }
        int? N_DECIM { get; }
        string? GACLATIP_PAD { get; }
        string? GACLASIF_COD { get; }
        string? DESCRIP_ART { get; }
    }
}
