/*
 * Declares one lookup that takes five nullable strings and returns a Plantilla holding a nullable
 * Xsl string.
 */
namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeImpresiones
{
    public record Plantilla(string? Xsl);

    Plantilla DameInforme(string? p_empgrupo_cod, string? p_emp_cod, string? p_modulo, string? p_tipoDocumento, string? p_opcion);
}
