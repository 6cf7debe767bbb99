namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_HIST_PEDIDOS.
    /// </summary>
    public interface IDAME_HIST_PEDIDOS
    {
        string? DOCUMENTO { get; }
        string? GAART_COD { get; }
    }
}
