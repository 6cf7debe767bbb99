using System.Data;

namespace Dalrazo.Bd.Servicios;

/// <summary>
/// The request's unit of work: the transaction every repository call runs in.
/// </summary>
public interface IUnidadDeTrabajo
{
    IDbTransaction Transaccion { get; }
}
