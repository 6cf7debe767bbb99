using System.Data;

namespace Dalrazo.Bd;

/// <summary>
/// Stand-in for the ERP's Oracle database: the one set of document tables that quotes, orders,
/// delivery notes and invoices share, keyed by side LADO ("V" sales, "C" purchases), kind DOCUM
/// ("OFE", "PED", "ALB", "FAC"), type DOCTIP, number NUMERO and revision N_REVISION (0 but for quotes).
/// DOCCAB headers, DOCLIN lines (N_LIN, CAPITULO, GAART_COD, C_UNI1, PR_PRECIO, PJ_DTOMED …),
/// DOCDIR addresses (TIPO), DOCDTO footer discounts and DOCREC surcharges (N_SEC, PORCENTAJE),
/// DOCCAP quote chapters (CAPITULO), DOCVTO invoice due dates (N_SEC).
/// </summary>
public static class DocumentosEnMemoria
{
    public static readonly string[] Claves = ["LADO", "DOCUM", "DOCTIP", "NUMERO", "N_REVISION"];

    /// <summary>
    /// The rows of a document table for the keys given; a null key does not narrow.
    /// </summary>
    public static IEnumerable<Fila> DelDocumento(this IDbTransaction p_transaccion, string p_tabla, string? p_lado, string? p_docum, string? p_doctip = null, int? p_numero = null, int? p_revision = null)
        => p_transaccion.Tabla(p_tabla).Donde("LADO", p_lado).Donde("DOCUM", p_docum).Donde("DOCTIP", p_doctip).Donde("NUMERO", p_numero).Donde("N_REVISION", p_revision);

    /// <summary>
    /// Whether the row belongs to the same document as the header.
    /// </summary>
    public static bool EsDe(this Fila p_fila, Fila p_cabecera)
        => Claves.All(c => TablasEnMemoria.Igual(p_fila.Valor(c) ?? 0m, p_cabecera.Valor(c) ?? 0m));

    /// <summary>
    /// A new row with the document keys of the header.
    /// </summary>
    public static Fila ConClaves(this Fila p_cabecera) => new(Claves.ToDictionary(c => c, c => p_cabecera.Valor(c) ?? 0m));

    /// <summary>
    /// A line's amount: quantity × price less its discount percentage.
    /// </summary>
    public static decimal ImporteLinea(Fila p_linea)
        => Math.Round((p_linea.Lee<decimal?>("C_UNI1") ?? 0m) * (p_linea.Lee<decimal?>("PR_PRECIO") ?? 0m) * (1 - (p_linea.Lee<decimal?>("PJ_DTOMED") ?? 0m) / 100m), 2);

    /// <summary>
    /// The header with its amounts computed from its lines, footer discounts, surcharges and the tax
    /// percentage PJ_IMPUESTO: IMPORTE_LINEAS, IMPORTE_DTO, IMPORTE_REC, IMPORTE_IMPUESTO, IMPORTE_TOTAL.
    /// </summary>
    public static Fila ConImportes(this IDbTransaction p_transaccion, Fila p_cabecera)
    {
        var l_lineas = p_transaccion.Tabla("DOCLIN").Where(l => l.EsDe(p_cabecera)).Sum(ImporteLinea);
        var l_dto = Math.Round(l_lineas * p_transaccion.Tabla("DOCDTO").Where(d => d.EsDe(p_cabecera)).Sum(d => d.Lee<decimal?>("PORCENTAJE") ?? 0m) / 100m, 2);
        var l_rec = Math.Round((l_lineas - l_dto) * p_transaccion.Tabla("DOCREC").Where(r => r.EsDe(p_cabecera)).Sum(r => r.Lee<decimal?>("PORCENTAJE") ?? 0m) / 100m, 2);
        var l_impuesto = Math.Round((l_lineas - l_dto + l_rec) * (p_cabecera.Lee<decimal?>("PJ_IMPUESTO") ?? 0m) / 100m, 2);
        return new Fila(p_cabecera)
        {
            ["IMPORTE_LINEAS"] = l_lineas,
            ["IMPORTE_DTO"] = l_dto,
            ["IMPORTE_REC"] = l_rec,
            ["IMPORTE_IMPUESTO"] = l_impuesto,
            ["IMPORTE_TOTAL"] = l_lineas - l_dto + l_rec + l_impuesto
        };
    }

    /// <summary>
    /// The next number of a side, kind and type.
    /// </summary>
    public static int NuevoNumero(this IDbTransaction p_transaccion, string p_lado, string p_docum, string p_doctip)
        => p_transaccion.DelDocumento("DOCCAB", p_lado, p_docum, p_doctip).Siguiente("NUMERO");

    /// <summary>
    /// Copies a document (header, lines, addresses, discounts, surcharges, chapters) as a new one of
    /// the kind and type given, with a new number and revision, and returns the new header.
    /// </summary>
    public static Fila CopiaDocumento(this IDbTransaction p_transaccion, Fila p_origen, string p_docum, string p_doctip, int? p_numero = null, int p_revision = 0)
    {
        var l_claves = new Fila(p_origen)
        {
            ["DOCUM"] = p_docum,
            ["DOCTIP"] = p_doctip,
            ["NUMERO"] = (decimal)(p_numero ?? p_transaccion.NuevoNumero(p_origen.Lee<string>("LADO")!, p_docum, p_doctip)),
            ["N_REVISION"] = (decimal)p_revision
        };
        p_transaccion.Tabla("DOCCAB").Add(l_claves);
        foreach (var l_tabla in new[] { "DOCLIN", "DOCDIR", "DOCDTO", "DOCREC", "DOCCAP" })
        {
            var l_filas = p_transaccion.Tabla(l_tabla);
            foreach (var l_fila in l_filas.Where(f => f.EsDe(p_origen)).ToArray())
            {
                var l_copia = new Fila(l_fila);
                foreach (var l_clave in Claves)
                    l_copia[l_clave] = l_claves[l_clave];
                l_filas.Add(l_copia);
            }
        }
        return l_claves;
    }
}
