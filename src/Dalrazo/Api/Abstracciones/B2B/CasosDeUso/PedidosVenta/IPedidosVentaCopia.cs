/*
 * Holds only the nested enum RecalculaPreciosYDescuentos: SiRecalcula or NoRecalcula.
 */
namespace Dalrazo.Api.Abstracciones.B2B.CasosDeUso.PedidosVenta;

public interface IPedidosVentaCopia
{
    public enum RecalculaPreciosYDescuentos { SiRecalcula, NoRecalcula }
}
