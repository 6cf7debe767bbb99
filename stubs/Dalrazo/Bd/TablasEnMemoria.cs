using System.Data;
using Dalrazo.Bd.Llamadas;
using Dalrazo.Bd.Llamadas.Funcion;

namespace Dalrazo.Bd;

/// <summary>
/// Stand-in for the ERP's Oracle database: what every package stand-in uses to reach the in-memory
/// tables of the transaction's connection and to return typed rows.
/// </summary>
public static class TablasEnMemoria
{
    public static List<Fila> Tabla(this IDbTransaction p_transaccion, string p_nombre)
        => ((ConexionEnMemoria)p_transaccion.Connection!).Tabla(p_nombre);

    /// <summary>
    /// The rows after the call's options (filter, order, page), as the procedure's row type.
    /// </summary>
    public static IEnumerable<T> Resultado<T>(this IEnumerable<Fila> p_filas, string? p_opciones)
        => new OpcionesDeLlamada(p_opciones).Aplica(p_filas).Select(FilaDeResultado.Crea<T>).ToArray();

    /// <summary>
    /// The rows whose column equals the value; a null value does not narrow.
    /// </summary>
    public static IEnumerable<Fila> Donde(this IEnumerable<Fila> p_filas, string p_columna, object? p_valor)
        => p_valor is null ? p_filas : p_filas.Where(f => Igual(f.Valor(p_columna), p_valor));

    /// <summary>
    /// Whether a column value equals another value, read as the same number, date or text.
    /// </summary>
    public static bool Igual(object? p_valor, object? p_otro)
        => OpcionesDeLlamada.Iguales(p_valor, Convert.ToString(p_otro, System.Globalization.CultureInfo.InvariantCulture));

    /// <summary>
    /// The next free number of a column: one more than its highest value.
    /// </summary>
    public static int Siguiente(this IEnumerable<Fila> p_filas, string p_columna)
        => p_filas.Select(f => Convert.ToInt32(f.Valor(p_columna) ?? 0)).DefaultIfEmpty(0).Max() + 1;

    /// <summary>
    /// The column read as the given type.
    /// </summary>
    public static T? Lee<T>(this Fila p_fila, string p_columna)
        => (T?)FilaDeResultado.Convierte(p_fila.Valor(p_columna), typeof(T));
}
