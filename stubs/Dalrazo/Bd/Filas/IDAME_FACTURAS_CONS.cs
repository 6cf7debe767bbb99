namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_FACTURAS_CONS (one month).
    /// </summary>
    public interface IDAME_FACTURAS_CONS
    {
        DateTime? FECHA { get; }
        decimal? CANTIDAD { get; }
        string? MONEDAS_ISO { get; }
    }
}
