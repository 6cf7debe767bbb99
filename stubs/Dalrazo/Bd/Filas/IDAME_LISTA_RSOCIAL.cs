/*
 * Nullable getter columns of a DAME_LISTA_RSOCIAL row.
 */
namespace Dalrazo.Bd;

public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_LISTA_RSOCIAL.
    /// </summary>
    public interface IDAME_LISTA_RSOCIAL
    {
        string? RSOCIAL_COD { get; }
        string? RSOCIAL_NOM { get; }
        string? NOMBRE_REGISTRO { get; }
        string? WEB { get; }
        string? RSOCDIR_COD { get; }
        string? RSOCDIR_NOM { get; }
        string? DIR { get; }
        string? COD_POSTAL { get; }
        string? POBLAC_COD { get; }
        string? POBLAC_NOM { get; }
        string? PROVI_COD { get; }
        string? PROVI_NOM { get; }
        string? PAISES_COD { get; }
        string? PAISES_NOM { get; }
        string? TELEFONOS { get; }
        string? E_MAIL { get; }
    }
}
