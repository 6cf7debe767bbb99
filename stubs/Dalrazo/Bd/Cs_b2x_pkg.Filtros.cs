using System.Data;
using Dalrazo.Bd.Llamadas;

namespace Dalrazo.Bd;

/// <summary>
/// Stand-in for CS_B2X_PKG's filter procedures of the list screens: the classification fields each
/// document, articles ("GA") and customers ("GG") offer (own table FILTROS_CLASIF: DOCUM, CAMPO,
/// NIVEL in the filter tree, DOMINIO and CLATIP of the classification, CLASIF_COD the value the field
/// starts at), their format and values (CLASIF_TIPOS, CLASIF_VALORES), the states the portal allows
/// (ESTADOS narrowed by own table ESTADOS_PERM), document types (TIPOSDOC), receivable states
/// (CFESTADOS) and effect types (TEFECT). Rows with EMPGRUPO_COD / EMP_COD hold for that group /
/// company only; texts come in the call's language (column DESCRIP_&lt;language&gt; when there is one).
/// </summary>
public static partial class Cs_b2x_pkg
{
    public static IEnumerable<IDAME_GXCLASIFIL> DAME_GXCLASIFIL(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string? p_idioma, int p_num_hojas, string? p_docum)
        => CamposDeFiltro(p_transaccion, p_empgrupo_cod, p_emp_cod, p_idioma, p_num_hojas, p_docum, "GX", "XXX").Resultado<IDAME_GXCLASIFIL>(null);

    public static IEnumerable<IDAME_GACLASIFIL> DAME_GACLASIFIL(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string? p_idioma, int p_num_hojas)
        => CamposDeFiltro(p_transaccion, p_empgrupo_cod, p_emp_cod, p_idioma, p_num_hojas, "GA", "GA", "ART").Resultado<IDAME_GACLASIFIL>(null);

    public static IEnumerable<IDAME_GGCLASIFIL> DAME_GGCLASIFIL(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string? p_idioma, int p_num_hojas)
        => CamposDeFiltro(p_transaccion, p_empgrupo_cod, p_emp_cod, p_idioma, p_num_hojas, "GG", "GG", "CLI").Resultado<IDAME_GGCLASIFIL>(null);

    public static IEnumerable<IDAME_GXCLASIFPAD> DAME_GXCLASIFPAD(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string? p_idioma, string? p_campo, string? p_docum, string? p_opciones)
        => ValoresDeFiltro(p_transaccion, p_empgrupo_cod, p_emp_cod, p_idioma, p_campo, p_docum).Resultado<IDAME_GXCLASIFPAD>(p_opciones);

    public static IEnumerable<IDAME_GACLASIFPAD> DAME_GACLASIFPAD(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string? p_idioma, string? p_campo, string? p_opciones)
        => ValoresDeFiltro(p_transaccion, p_empgrupo_cod, p_emp_cod, p_idioma, p_campo, "GA").Resultado<IDAME_GACLASIFPAD>(p_opciones);

    public static IEnumerable<IDAME_GGCLASIFPAD> DAME_GGCLASIFPAD(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string? p_idioma, string? p_campo, string? p_opciones)
        => ValoresDeFiltro(p_transaccion, p_empgrupo_cod, p_emp_cod, p_idioma, p_campo, "GG").Resultado<IDAME_GGCLASIFPAD>(p_opciones);

    /// <summary>
    /// The states of one side ("V"/"C") that the group / company allows, once each whatever the document.
    /// </summary>
    public static IEnumerable<IDAME_ESTADOS_PERM> DAME_ESTADOS_PERM(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string? p_lado, string? p_idioma, string? p_opciones)
        => (from l_estado in p_transaccion.Tabla("ESTADOS").Donde("LADO", p_lado)
            where DelAmbitoDeFiltro(p_transaccion.Tabla("ESTADOS_PERM").Donde("LADO", p_lado).Donde("COD", l_estado.Valor("COD")), p_empgrupo_cod, p_emp_cod).Any()
            group l_estado by l_estado.Lee<string>("COD") into l_estados
            select CodigoYDescripDeFiltro(l_estados.First(), p_idioma)).Resultado<IDAME_ESTADOS_PERM>(p_opciones);

    public static IEnumerable<IDAME_TIPOS_DOCUM_FIL> DAME_TIPOS_DOCUM_FIL(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string? p_lado, string? p_docum, string? p_idioma, string? p_opciones)
        => DelAmbitoDeFiltro(p_transaccion.Tabla("TIPOSDOC").Donde("LADO", p_lado).Donde("DOCUM", p_docum), p_empgrupo_cod, p_emp_cod)
            .Select(f => CodigoYDescripDeFiltro(f, p_idioma)).Resultado<IDAME_TIPOS_DOCUM_FIL>(p_opciones);

    public static IEnumerable<IDAME_CFESTADOS> DAME_CFESTADOS(IDbTransaction p_transaccion, string? p_idioma, string? p_opciones)
        => p_transaccion.Tabla("CFESTADOS").Select(f => CodigoYDescripDeFiltro(f, p_idioma)).Resultado<IDAME_CFESTADOS>(p_opciones);

    public static IEnumerable<IDAME_TEFECT> DAME_TEFECT(IDbTransaction p_transaccion, string? p_idioma, string? p_opciones)
        => p_transaccion.Tabla("TEFECT").Select(f => CodigoYDescripDeFiltro(f, p_idioma)).Resultado<IDAME_TEFECT>(p_opciones);

    /// <summary>
    /// The fields of the document (or "GA"/"GG") up to the given tree level, with their type's
    /// description and format; the columns named with the prefix (GX/GA/GG) and the entity (XXX/ART/CLI).
    /// </summary>
    private static IEnumerable<Fila> CamposDeFiltro(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string? p_idioma, int p_num_hojas, string? p_docum, string p_prefijo, string p_entidad)
        => from l_campo in DefinicionesDeFiltro(p_transaccion, p_empgrupo_cod, p_emp_cod, p_docum)
           where l_campo.Lee<int>("NIVEL") <= p_num_hojas
           from l_tipo in p_transaccion.Tabla("CLASIF_TIPOS").Donde("DOMINIO", l_campo.Valor("DOMINIO")).Donde("CLATIP", l_campo.Valor("CLATIP"))
           let l_inicial = ValoresDelCampoDeFiltro(p_transaccion, l_campo).Donde("COD", l_campo.Valor("CLASIF_COD") ?? "").FirstOrDefault()
           select new Fila
           {
               ["CAMPO"] = l_campo["CAMPO"],
               [p_prefijo + "CLATIP_COD"] = l_tipo["CLATIP"],
               ["DESCRIP"] = l_tipo.Descripcion(p_idioma),
               ["CODLIBRE_SN"] = l_tipo.Valor("CODLIBRE_SN"),
               ["NUM_SN"] = l_tipo.Valor("NUM_SN"),
               ["N_DIGITOS"] = l_tipo.Valor("N_DIGITOS"),
               ["N_DECIM"] = l_tipo.Valor("N_DECIM"),
               [p_prefijo + "CLATIP_PAD"] = l_tipo.Valor("CLATIP_PAD"),
               [p_prefijo + "CLASIF_COD"] = l_inicial?["COD"],
               ["DESCRIP_" + p_entidad] = l_inicial?.Descripcion(p_idioma)
           };

    /// <summary>
    /// The values of the classification behind one field of the document, each with its parent value.
    /// </summary>
    private static IEnumerable<Fila> ValoresDeFiltro(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string? p_idioma, string? p_campo, string? p_docum)
        => from l_campo in DefinicionesDeFiltro(p_transaccion, p_empgrupo_cod, p_emp_cod, p_docum).Donde("CAMPO", p_campo ?? "")
           from l_valor in ValoresDelCampoDeFiltro(p_transaccion, l_campo)
           select new Fila(CodigoYDescripDeFiltro(l_valor, p_idioma)) { ["PADRE"] = l_valor.Valor("PADRE") };

    private static IEnumerable<Fila> DefinicionesDeFiltro(IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string? p_docum)
        => DelAmbitoDeFiltro(p_transaccion.Tabla("FILTROS_CLASIF").Donde("DOCUM", p_docum ?? ""), p_empgrupo_cod, p_emp_cod);

    private static IEnumerable<Fila> ValoresDelCampoDeFiltro(IDbTransaction p_transaccion, Fila p_campo)
        => p_transaccion.Tabla("CLASIF_VALORES").Donde("DOMINIO", p_campo.Valor("DOMINIO")).Donde("CLATIP", p_campo.Valor("CLATIP"));

    /// <summary>
    /// The rows that hold for the group and company: those without EMPGRUPO_COD / EMP_COD hold for all.
    /// </summary>
    private static IEnumerable<Fila> DelAmbitoDeFiltro(IEnumerable<Fila> p_filas, string? p_empgrupo_cod, string? p_emp_cod)
        => p_filas.Where(f => (f.Valor("EMPGRUPO_COD") is null || OpcionesDeLlamada.Iguales(f.Valor("EMPGRUPO_COD"), p_empgrupo_cod))
                           && (f.Valor("EMP_COD") is null || OpcionesDeLlamada.Iguales(f.Valor("EMP_COD"), p_emp_cod)));

    private static Fila CodigoYDescripDeFiltro(Fila p_fila, string? p_idioma)
        => new() { ["COD"] = p_fila.Valor("COD"), ["DESCRIP"] = p_fila.Descripcion(p_idioma) };
}
