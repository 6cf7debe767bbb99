/*
 * Reads and writes one named settings section of a company, typed as the caller asks.
 */
namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeSeccionesAjustes
{
    TValor? DameValores<TValor>(string p_empgrupo_cod, string p_emp_cod, string p_seccion);

    void ActualizaValores(string p_empgrupo_cod, string p_emp_cod, string p_seccion, object p_objeto);
}
