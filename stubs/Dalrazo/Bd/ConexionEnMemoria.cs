using System.Data;
using System.Reflection;
using System.Text.Json;

namespace Dalrazo.Bd;

/// <summary>
/// Stand-in for the connection to the ERP's Oracle database: it holds the in-memory tables the
/// package stand-ins read and write, filled from the seed file semilla.json on creation.
/// </summary>
public sealed class ConexionEnMemoria : IDbConnection
{
    public Dictionary<string, List<Fila>> Tablas { get; private set; }

    public ConexionEnMemoria()
    {
        using var l_semilla = Assembly.GetExecutingAssembly().GetManifestResourceStream("semilla.json")!;
        using var l_documento = JsonDocument.Parse(l_semilla);
        this.Tablas = new(StringComparer.OrdinalIgnoreCase);
        foreach (var l_tabla in l_documento.RootElement.EnumerateObject())
            this.Tablas[l_tabla.Name] = l_tabla.Value.EnumerateArray()
                .Select(f => new Fila(f.EnumerateObject().ToDictionary(c => c.Name, c => Valor(c.Value))))
                .ToList();
    }

    private static object? Valor(JsonElement p_valor) => p_valor.ValueKind switch
    {
        JsonValueKind.String => p_valor.GetString(),
        JsonValueKind.Number => p_valor.GetDecimal(),
        JsonValueKind.True => true,
        JsonValueKind.False => false,
        _ => null
    };

    /// <summary>
    /// The table's rows; a table the seed does not hold starts empty.
    /// </summary>
    public List<Fila> Tabla(string p_nombre)
    {
        if (!this.Tablas.TryGetValue(p_nombre, out var l_filas))
            this.Tablas[p_nombre] = l_filas = new List<Fila>();
        return l_filas;
    }

    /// <summary>
    /// A copy of every table, which a rollback puts back.
    /// </summary>
    internal Dictionary<string, List<Fila>> Copia()
        => this.Tablas.ToDictionary(t => t.Key, t => t.Value.Select(f => new Fila(f)).ToList(), StringComparer.OrdinalIgnoreCase);

    internal void Restaura(Dictionary<string, List<Fila>> p_copia) => this.Tablas = p_copia;

    public IDbTransaction BeginTransaction() => new TransaccionEnMemoria(this, IsolationLevel.ReadCommitted);

    public IDbTransaction BeginTransaction(IsolationLevel il) => new TransaccionEnMemoria(this, il);

    [System.Diagnostics.CodeAnalysis.AllowNull]
    public string ConnectionString { get; set; } = string.Empty;
    public int ConnectionTimeout => 0;
    public string Database => "semilla";
    public ConnectionState State { get; private set; } = ConnectionState.Closed;
    public void ChangeDatabase(string databaseName) => throw new NotSupportedException();
    public void Open() => this.State = ConnectionState.Open;
    public void Close() => this.State = ConnectionState.Closed;
    public IDbCommand CreateCommand() => throw new NotSupportedException();
    public void Dispose() => this.Close();
}
