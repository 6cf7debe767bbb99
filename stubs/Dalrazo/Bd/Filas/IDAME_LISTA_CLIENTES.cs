namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_LISTA_CLIENTES (the supplier's columns plus agent, invoiced customer and central).
    /// </summary>
    public interface IDAME_LISTA_CLIENTES : IDAME_LISTA_PROVEEDOR
    {
        int? GVAGENTE_COD { get; }
        string? GVAGENTE_NOM { get; }
        int? GGCLIPR_FAC { get; }
        string? GGCLIPR_FAC_NOM { get; }
        int? CENTRAL_COD { get; }
        string? CENTRAL_DES { get; }
    }
}
