/*
 * Holds only the nested enum Campo, naming four line fields.
 */
namespace Dalrazo.Api.Abstracciones.B2B.CasosDeUso.OfertasVenta;

public interface IValidacionesActualizaLineaCapituloOfertaVenta
{
    public enum Campo { Gaart_cod, F_entrprev, C_uni1, Pr_precio }
}
