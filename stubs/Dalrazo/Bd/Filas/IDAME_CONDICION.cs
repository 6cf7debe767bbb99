namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_CONDICION.
    /// </summary>
    public interface IDAME_CONDICION
    {
        string? COD { get; }
        string? DESCRIP { get; }
        string? FPAGO_COD { get; }
        string? FPAGO_DES { get; }
        int? DIAPAG1 { get; }
        int? DIAPAG2 { get; }
        int? DIAPAG3 { get; }
        int? DIAPAG4 { get; }
        string? FIN_MES_SN { get; }
    }
}
