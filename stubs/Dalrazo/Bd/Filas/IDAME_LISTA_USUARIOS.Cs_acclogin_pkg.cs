/*
 * Cs_acclogin_pkg's DAME_LISTA_USUARIOS row, apart from Cs_b2x_pkg's one.
 */
namespace Dalrazo.Bd;

public static partial class Cs_acclogin_pkg
{
    /// <summary>
    /// Stand-in row type of DAME_LISTA_USUARIOS.
    /// </summary>
    public interface IDAME_LISTA_USUARIOS
    {
        string? EMAIL { get; }
        string? TIP_USER { get; }
        decimal? XXX_COD { get; }
        string? USRNOM_COD { get; }
        string? NOMBRE { get; }
        string? EMPGRUPO_COD { get; }
        string? EMPGRUPO_NOM { get; }
        string? EMP_COD { get; }
        string? EMP_NOM { get; }
        string? IDIOMAS_COD { get; }
        string? IDIOMAS_DES { get; }
        string? CULTURE_INFO { get; }
    }
}
