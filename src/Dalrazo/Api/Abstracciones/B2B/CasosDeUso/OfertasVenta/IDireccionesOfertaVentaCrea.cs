/*
 * Holds only the nested enum Tipo, with values ENV and FAC.
 */
namespace Dalrazo.Api.Abstracciones.B2B.CasosDeUso.OfertasVenta;

public interface IDireccionesOfertaVentaCrea
{
    public enum Tipo { ENV, FAC }
}
