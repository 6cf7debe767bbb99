namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_LISTA_AGENTES.
    /// </summary>
    public interface IDAME_LISTA_AGENTES
    {
        int? COD { get; }
        string? NOMBRE { get; }
    }
}
