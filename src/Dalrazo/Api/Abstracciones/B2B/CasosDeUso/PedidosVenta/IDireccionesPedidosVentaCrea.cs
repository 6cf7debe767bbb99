/*
 * Holds only the nested enum Tipo, with values ENV and FAC.
 */
namespace Dalrazo.Api.Abstracciones.B2B.CasosDeUso.PedidosVenta;

public interface IDireccionesPedidosVentaCrea
{
    public enum Tipo { ENV, FAC }
}
