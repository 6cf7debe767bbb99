using System.Data;

namespace Dalrazo.Bd;

/// <summary>
/// Stand-in for CS_B2X_PKG: the procedures that quotes, orders, delivery notes and invoices share
/// (addresses, footer discounts and surcharges of a document) on the DOC* tables of
/// DocumentosEnMemoria, with the names of countries, provinces, discount types and currencies joined.
/// </summary>
public static partial class Cs_b2x_pkg
{
    public static IEnumerable<IDAME_LISTA_DIRDOCUM> DAME_LISTA_DIRDOCUM(IDbTransaction Transaccion, string p_empgrupo_cod, string p_emp_cod, string p_gentip_cod,
        string p_doctip_cod, string p_ggalbtip_cod, int p_n_albaran, int? p_n_revision = null, string? p_idiom = null, string? p_opciones = null)
        => Transaccion.DeLasCabeceras("DOCDIR", Transaccion.Cabeceras(p_empgrupo_cod, p_emp_cod, p_gentip_cod, p_doctip_cod, p_ggalbtip_cod, p_n_albaran, p_n_revision))
            .Select(d => new Fila(d)
            {
                ["PROVI_NOM"] = Transaccion.Tabla("PROVI").Donde("PAISES_COD", d.Valor("PAISES_COD") ?? "").Donde("PROVI_COD", d.Valor("PROVI_COD") ?? "").FirstOrDefault()?.Valor("PROVI_NOM"),
                ["PAISES_NOM"] = Transaccion.Maestro("PAISES", "PAISES_COD", d.Valor("PAISES_COD"))?.Valor("PAISES_NOM")
            })
            .Resultado<IDAME_LISTA_DIRDOCUM>(p_opciones);

    public static IEnumerable<IDAME_DTOS_PIE> DAME_DTOS_PIE(IDbTransaction Transaccion, string p_empgrupo_cod, string p_emp_cod, string p_gentip_cod,
        string p_doctip_cod, string p_ggalbtip_cod, int p_n_albaran, int? p_n_revision = null, string? p_idiom = null, string? p_opciones = null)
        => Transaccion.Pie("DOCDTO", Transaccion.Cabeceras(p_empgrupo_cod, p_emp_cod, p_gentip_cod, p_doctip_cod, p_ggalbtip_cod, p_n_albaran, p_n_revision), p_idiom)
            .Resultado<IDAME_DTOS_PIE>(p_opciones);

    public static IEnumerable<IDAME_REC_PIE> DAME_REC_PIE(IDbTransaction Transaccion, string p_empgrupo_cod, string p_emp_cod, string p_gentip_cod,
        string p_doctip_cod, string p_ggalbtip_cod, int p_n_albaran, int? p_n_revision = null, string? p_idiom = null, string? p_opciones = null)
        => Transaccion.Pie("DOCREC", Transaccion.Cabeceras(p_empgrupo_cod, p_emp_cod, p_gentip_cod, p_doctip_cod, p_ggalbtip_cod, p_n_albaran, p_n_revision), p_idiom)
            .Resultado<IDAME_REC_PIE>(p_opciones);

    /// <summary>
    /// Adds an address of the type given to the document (to the last revision of a quote), in
    /// place of the one of that type it had, with a new RSOCDIR_COD; returns the type stored.
    /// </summary>
    public static void CREA_ASOC_DIRDOC(IDbTransaction Transaccion, string p_empgrupo_cod, string p_emp_cod, string p_gentip_cod, string p_doctip_cod,
        string p_ggxxxtip_cod, int p_numero, string p_tipo, string? p_dir, string? p_poblac_cod, string? p_poblac_nom, string? p_cod_postal,
        string? p_provi_cod, string? p_paises_cod, string? p_telefono, string? p_email, string? p_telefax, string? p_idiom, string? p_rsocdir_nom,
        out string? p_tipo_guardado)
    {
        var l_cabecera = Transaccion.Cabeceras(p_empgrupo_cod, p_emp_cod, p_gentip_cod, p_doctip_cod, p_ggxxxtip_cod, p_numero, null)
            .OrderBy(c => c.Lee<int>("N_REVISION")).Last();
        var l_direcciones = Transaccion.Tabla("DOCDIR");
        var l_tipo = p_tipo.ToUpperInvariant();
        l_direcciones.RemoveAll(d => d.EsDe(l_cabecera) && d.Lee<string>("TIPO") == l_tipo);
        l_direcciones.Add(new Fila(l_cabecera.ConClaves())
        {
            ["TIPO"] = l_tipo, ["RSOCDIR_COD"] = l_direcciones.Siguiente("RSOCDIR_COD").ToString(), ["RSOCDIR_NOM"] = p_rsocdir_nom,
            ["DIR"] = p_dir, ["COD_POSTAL"] = p_cod_postal, ["POBLAC_COD"] = p_poblac_cod, ["POBLAC_NOM"] = p_poblac_nom, ["PROVI_COD"] = p_provi_cod,
            ["PAISES_COD"] = p_paises_cod, ["TELEFONO"] = p_telefono, ["EMAIL"] = p_email, ["TELEFAX"] = p_telefax
        });
        p_tipo_guardado = l_tipo;
    }

    /// <summary>
    /// The headers of the company's documents for the keys given (a null key does not narrow).
    /// </summary>
    internal static IEnumerable<Fila> Cabeceras(this IDbTransaction p_transaccion, string? p_empgrupo_cod, string? p_emp_cod, string? p_lado, string? p_docum,
        string? p_doctip, int? p_numero, int? p_revision)
        => p_transaccion.DelDocumento("DOCCAB", p_lado, p_docum, p_doctip, p_numero, p_revision).Donde("EMPGRUPO_COD", p_empgrupo_cod).Donde("EMP_COD", p_emp_cod);

    /// <summary>
    /// The rows of a document table that belong to any of the headers.
    /// </summary>
    internal static IEnumerable<Fila> DeLasCabeceras(this IDbTransaction p_transaccion, string p_tabla, IEnumerable<Fila> p_cabeceras)
    {
        var l_cabeceras = p_cabeceras.ToArray();
        return p_transaccion.Tabla(p_tabla).Where(f => l_cabeceras.Any(f.EsDe)).ToArray();
    }

    /// <summary>
    /// The row of a master table whose column equals the value; none for a null value.
    /// </summary>
    internal static Fila? Maestro(this IDbTransaction p_transaccion, string p_tabla, string p_columna, object? p_valor)
        => p_valor is null ? null : p_transaccion.Tabla(p_tabla).Donde(p_columna, p_valor).FirstOrDefault();

    /// <summary>
    /// The footer discounts (DOCDTO, on the lines' amount) or surcharges (DOCREC, on the amount
    /// less discounts) of the headers, with base, percentage, amount and the header's currency.
    /// </summary>
    private static IEnumerable<Fila> Pie(this IDbTransaction p_transaccion, string p_tabla, IEnumerable<Fila> p_cabeceras, string? p_idioma)
        => from l_cabecera in p_cabeceras.Select(p_transaccion.ConImportes)
           let l_base = l_cabecera.Lee<decimal>("IMPORTE_LINEAS") - (p_tabla == "DOCREC" ? l_cabecera.Lee<decimal>("IMPORTE_DTO") : 0m)
           from l_fila in p_transaccion.Tabla(p_tabla).Where(f => f.EsDe(l_cabecera))
           let l_porcentaje = l_fila.Lee<decimal?>("PORCENTAJE") ?? 0m
           select new Fila(l_fila)
           {
               ["GGDTOTIP_DES"] = p_transaccion.Tabla("GGDTOTIP").Donde("LADO", l_fila.Valor("LADO")).Donde("COD", l_fila.Valor("GGDTOTIP_COD") ?? "").FirstOrDefault()?.Valor("DESCRIP"),
               ["BASE"] = l_base,
               ["PJ_DTO"] = l_porcentaje,
               ["IMPORTE"] = Math.Round(l_base * l_porcentaje / 100m, 2)
           }.ConMoneda(p_transaccion, l_cabecera.Valor("MONEDAS_COD"), p_idioma);

    /// <summary>
    /// The row with the currency's code, description (in the language given) and ISO code.
    /// </summary>
    internal static Fila ConMoneda(this Fila p_fila, IDbTransaction p_transaccion, object? p_monedas_cod, string? p_idioma)
    {
        p_fila["MONEDAS_COD"] = p_monedas_cod;
        p_fila["MONEDAS_DES"] = p_transaccion.Maestro("MONEDAS", "COD", p_monedas_cod)?.Descripcion(p_idioma);
        p_fila["MONEDAS_ISO"] = p_monedas_cod;
        return p_fila;
    }
}
