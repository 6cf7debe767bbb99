/*
 * Holds only the nested enum RecalculaPreciosYDescuentos: RECALCULA or MANTIENE.
 */
namespace Dalrazo.Api.Abstracciones.B2B.CasosDeUso.OfertasVenta;

public interface IRevisionesOfertaVentaCopia
{
    public enum RecalculaPreciosYDescuentos { RECALCULA, MANTIENE }
}
