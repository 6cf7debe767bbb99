namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_LISTA_CATALOGO: the same columns as an article of DAME_LISTA_ARTICULOS.
    /// </summary>
    public interface IDAME_LISTA_CATALOGO : IDAME_LISTA_ARTICULOS
    {
    }
}
