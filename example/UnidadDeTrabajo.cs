using System.Data;
using Dalrazo.Bd.Servicios;

namespace Dalrazo.Ejemplo;

/// <summary>
/// Stand-in for the API host's unit of work: one transaction per request on the stand-in
/// connection, begun on first use and committed when the request ends.
/// </summary>
public sealed class UnidadDeTrabajo : IUnidadDeTrabajo, IDisposable
{
    private readonly IDbConnection conexion;
    private IDbTransaction? transaccion;

    public UnidadDeTrabajo(IDbConnection p_conexion)
    {
        this.conexion = p_conexion;
    }

    public IDbTransaction Transaccion
    {
        get
        {
            if (this.transaccion is null)
            {
                this.conexion.Open();
                this.transaccion = this.conexion.BeginTransaction();
            }
            return this.transaccion;
        }
    }

    public void Dispose()
    {
        this.transaccion?.Commit();
        this.transaccion = null;
    }
}
