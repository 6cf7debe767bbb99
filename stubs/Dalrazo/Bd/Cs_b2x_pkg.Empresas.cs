using System.Data;

namespace Dalrazo.Bd;

/// <summary>
/// Stand-in for CS_B2X_PKG: companies (EMPRESAS, with the companies each internal user may reach in
/// USRNOM_EMP), internal users (USRNOM), document types (TIPOSDOC, their state described by ESTADOS),
/// classification types and values (CLASIF_TIPOS, CLASIF_VALORES), contact types (CONTACTIP) and
/// discount types (GGDTOTIP). Texts come from DESCRIP in every language.
/// </summary>
public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// The companies of the group given (all when null) that the internal user given may reach (any
    /// user when null).
    /// </summary>
    public static IEnumerable<IDAME_EMPRESA> DAME_EMPRESA(IDbTransaction p_transaccion, string? p_usrnom_cod, string? p_opciones, string? p_empgrupo_cod)
        => p_transaccion.EmpresasDe(p_usrnom_cod).Donde("EMPGRUPO_COD", p_empgrupo_cod).Resultado<IDAME_EMPRESA>(p_opciones);

    /// <summary>
    /// The companies the internal user may reach according to USRNOM_EMP; every company when null.
    /// </summary>
    internal static IEnumerable<Fila> EmpresasDe(this IDbTransaction p_transaccion, string? p_usrnom_cod)
    {
        var l_accesos = p_transaccion.Tabla("USRNOM_EMP").Donde("USRNOM_COD", p_usrnom_cod).ToArray();
        return p_transaccion.Tabla("EMPRESAS").Where(e => p_usrnom_cod is null
            || l_accesos.Donde("EMPGRUPO_COD", e.Valor("EMPGRUPO_COD")).Donde("EMP_COD", e.Valor("EMP_COD")).Any());
    }

    /// <summary>
    /// A column of the first row whose key columns hold the values given; null when a value is null
    /// or no row has them.
    /// </summary>
    internal static object? BuscaValor(this IEnumerable<Fila> p_filas, string p_columna, params (string Columna, object? Valor)[] p_claves)
        => p_claves.Any(c => c.Valor is null)
            ? null
            : p_claves.Aggregate(p_filas, (f, c) => f.Donde(c.Columna, c.Valor)).FirstOrDefault()?.Valor(p_columna);

    /// <summary>
    /// The document types of a group, side and kind, with the description of each type and its state in the language given.
    /// </summary>
    public static IEnumerable<IDAME_TIPOS_DOCUM> DAME_TIPOS_DOCUM(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_lado, string? p_docum, string? p_idioma, string? p_opciones)
        => p_transaccion.Tabla("TIPOSDOC").Donde("EMPGRUPO_COD", p_empgrupo_cod).Donde("LADO", p_lado).Donde("DOCUM", p_docum)
            .Select(t => new Fila(t)
            {
                ["DESCRIP"] = t.Descripcion(p_idioma),
                ["GGESTADO_DESC"] = p_transaccion.DescripcionDeDocumento("ESTADOS", t.Valor("LADO"), t.Valor("DOCUM"), t.Valor("GGESTADO_COD"), p_idioma)
            })
            .Resultado<IDAME_TIPOS_DOCUM>(p_opciones);

    /// <summary>
    /// The classification types of articles ("A") or customers (any other).
    /// </summary>
    public static IEnumerable<IDAME_GXCLATIP> DAME_GXCLATIP(IDbTransaction p_transaccion, string? p_tipo, string? p_idioma, string? p_opciones)
        => p_transaccion.Tabla("CLASIF_TIPOS").Donde("DOMINIO", Dominio(p_tipo))
            .Select(t => new Fila(t) { ["COD"] = t.Valor("CLATIP"), ["GXCLATIP_PAD"] = t.Valor("CLATIP_PAD") })
            .Resultado<IDAME_GXCLATIP>(p_opciones);

    /// <summary>
    /// The values of one classification type of articles ("A") or customers (any other).
    /// </summary>
    public static IEnumerable<IDAME_GXCLASIF> DAME_GXCLASIF(IDbTransaction p_transaccion, string? p_tipo, string? p_clatip, string? p_idioma, string? p_opciones)
        => p_transaccion.Tabla("CLASIF_VALORES").Donde("DOMINIO", Dominio(p_tipo)).Donde("CLATIP", p_clatip ?? string.Empty)
            .Resultado<IDAME_GXCLASIF>(p_opciones);

    private static string Dominio(string? p_tipo) => p_tipo == "A" ? "GA" : "GG";

    public static IEnumerable<IDAME_LISTA_CONTACTIP> DAME_LISTA_CONTACTIP(IDbTransaction p_transaccion, string? p_idioma, string? p_opciones)
        => p_transaccion.Tabla("CONTACTIP").Resultado<IDAME_LISTA_CONTACTIP>(p_opciones);

    /// <summary>
    /// The discount types of a side ("V" sales, "C" purchases).
    /// </summary>
    public static IEnumerable<IDAME_GGDTOTIPL> DAME_GGDTOTIPL(IDbTransaction p_transaccion, string? p_lado, string? p_idioma, string? p_opciones)
        => p_transaccion.Tabla("GGDTOTIP").Donde("LADO", p_lado).Resultado<IDAME_GGDTOTIPL>(p_opciones);

    /// <summary>
    /// The internal users of the ERP.
    /// </summary>
    public static IEnumerable<IDAME_LISTA_USUARIOS> DAME_LISTA_USUARIOS(IDbTransaction p_transaccion, string? p_opciones)
        => p_transaccion.Tabla("USRNOM").Resultado<IDAME_LISTA_USUARIOS>(p_opciones);
}
