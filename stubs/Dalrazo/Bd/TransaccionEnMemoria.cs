using System.Data;

namespace Dalrazo.Bd;

/// <summary>
/// Stand-in for a transaction on the ERP's Oracle database: a rollback puts back the tables as they
/// were when it began.
/// </summary>
public sealed class TransaccionEnMemoria : IDbTransaction
{
    private readonly ConexionEnMemoria conexion;
    private Dictionary<string, List<Fila>>? copia;

    public TransaccionEnMemoria(ConexionEnMemoria p_conexion, IsolationLevel p_aislamiento)
    {
        this.conexion = p_conexion;
        this.IsolationLevel = p_aislamiento;
        this.copia = p_conexion.Copia();
    }

    public IDbConnection Connection => this.conexion;
    public IsolationLevel IsolationLevel { get; }

    public void Commit() => this.copia = null;

    public void Rollback()
    {
        if (this.copia is not null)
            this.conexion.Restaura(this.copia);
        this.copia = null;
    }

    public void Dispose() => this.Rollback();
}
