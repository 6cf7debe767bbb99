using System.Data;
using Dalrazo.Bd.Llamadas;

namespace Dalrazo.Bd;

/// <summary>
/// Stand-in for CS_B2X_PKG: lookups and settings (tables AGENTES, AJUSTES, ALMACENES, ESTADOS, FPAGO,
/// GGOBSTIP, IDIOMAS, MONEDAS, PLANTILLAS). Where a procedure takes a language, DESCRIP comes from the
/// column DESCRIP_&lt;language&gt; (e.g. DESCRIP_EN) when the row has it.
/// </summary>
public static partial class Cs_b2x_pkg
{
    /// <summary>
    /// The agents of the group; a user of type "S" (an agent) sees only its own agent.
    /// </summary>
    public static IEnumerable<IDAME_LISTA_AGENTES> DAME_LISTA_AGENTES(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_usuario, string? p_opciones)
    {
        var l_usuario = p_transaccion.Tabla("USUARIOS").FirstOrDefault(u => OpcionesDeLlamada.Iguales(u.Valor("USRNOM_COD"), p_usuario) || OpcionesDeLlamada.Iguales(u.Valor("EMAIL"), p_usuario));
        var l_agente = l_usuario is not null && OpcionesDeLlamada.Iguales(l_usuario.Valor("TIP_USER"), "S") ? l_usuario.Valor("XXX_COD") : null;
        return p_transaccion.Tabla("AGENTES").Donde("EMPGRUPO_COD", p_empgrupo_cod).Donde("GVAGENTE_COD", l_agente)
            .Select(f => new Fila { ["COD"] = f.Valor("GVAGENTE_COD"), ["NOMBRE"] = f.Valor("GVAGENTE_NOM") })
            .Resultado<IDAME_LISTA_AGENTES>(p_opciones);
    }

    public static IEnumerable<IDAME_AJUSTES> DAME_AJUSTES(IDbTransaction p_transaccion)
        => p_transaccion.Tabla("AJUSTES").Resultado<IDAME_AJUSTES>(null);

    public static IEnumerable<IDAME_ALMACENES> DAME_ALMACENES(IDbTransaction Transaccion, string? p_empgrup_cod, string? p_idiom, string? p_opciones)
        => ConDescripEnIdioma(Transaccion.Tabla("ALMACENES").Donde("EMPGRUPO_COD", p_empgrup_cod), p_idiom).Resultado<IDAME_ALMACENES>(p_opciones);

    /// <summary>
    /// The states of a side ("V" sales, "C" purchases) and, when given, of a group ("OFER" quotes …);
    /// each code once.
    /// </summary>
    public static IEnumerable<IDAME_ESTADOS> DAME_ESTADOS(IDbTransaction transaccion, string? p_tipo, string? p_grupo, string? p_idioma, string? p_opciones)
        => ConDescripEnIdioma(transaccion.Tabla("ESTADOS").Donde("LADO", p_tipo).Donde("GRUPO", p_grupo), p_idioma)
            .DistinctBy(f => f.Valor("COD")).Resultado<IDAME_ESTADOS>(p_opciones);

    public static IEnumerable<IDAME_FPAGO> DAME_FPAGO(IDbTransaction p_transaccion, string? p_idioma, string? p_opciones)
        => ConDescripEnIdioma(p_transaccion.Tabla("FPAGO"), p_idioma).Resultado<IDAME_FPAGO>(p_opciones);

    /// <summary>
    /// Observation types of a kind ("A" articles, "V" sales, "C" purchases) and, when given, of a
    /// document kind ("OFE", "PED", "ALB").
    /// </summary>
    public static IEnumerable<IDAME_GGOBSTIP> DAME_GGOBSTIP(IDbTransaction p_transaccion, string? p_tipo, string? p_docum, string? p_idioma, string? p_opciones)
        => ConDescripEnIdioma(p_transaccion.Tabla("GGOBSTIP").Donde("LADO", p_tipo).Donde("DOCUM", p_docum), p_idioma).Resultado<IDAME_GGOBSTIP>(p_opciones);

    public static IEnumerable<IDAME_IDIOMAS> DAME_IDIOMAS(IDbTransaction p_transaccion, string? p_idioma, string? p_opciones)
        => ConDescripEnIdioma(p_transaccion.Tabla("IDIOMAS"), p_idioma).Resultado<IDAME_IDIOMAS>(p_opciones);

    public static IEnumerable<IDAME_MONEDAS> DAME_MONEDAS(IDbTransaction p_transaccion, string? p_idioma, string? p_opciones)
        => ConDescripEnIdioma(p_transaccion.Tabla("MONEDAS"), p_idioma).Resultado<IDAME_MONEDAS>(p_opciones);

    /// <summary>
    /// The print template (XSL) of group, company, module, document type, option and side; null when
    /// there is none.
    /// </summary>
    public static void DAME_PLANTILLA(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string? p_modulo, string? p_tipo_documento, string? p_opcion, string? p_lado, out string? p_xsl)
        => p_xsl = p_transaccion.Tabla("PLANTILLAS").Donde("EMPGRUPO_COD", p_empgrupo_cod).Donde("EMP_COD", p_emp_cod).Donde("MODULO", p_modulo)
            .Donde("TIPO_DOCUM", p_tipo_documento).Donde("OPCION", p_opcion).Donde("LADO", p_lado)
            .Select(f => f.Lee<string>("XSL")).FirstOrDefault();

    private static IEnumerable<Fila> ConDescripEnIdioma(IEnumerable<Fila> p_filas, string? p_idioma)
        => p_filas.Select(f => new Fila(f) { ["DESCRIP"] = f.Descripcion(p_idioma) });
}
