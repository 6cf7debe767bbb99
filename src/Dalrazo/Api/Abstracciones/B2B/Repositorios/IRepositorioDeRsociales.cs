/*
 * Declares reads of Rsocial records within a company group: a list, and for one p_rsocial_cod its
 * Condicion rows, contacts and addresses, plus an existence check.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeRsociales
{
    public record Rsocial(string? Rsocial_cod, string? Rsocial_nom, string? Nombre_registro, string? Web, string? Rsocdir_cod, string? Rsocdir_nom,
                          string? Dir, string? Cod_postal, string? Poblac_cod, string? Poblac_nom, string? Provi_cod, string? Provi_nom,
                          string? Paises_cod, string? Paises_nom, string? Telefonos, string? E_mail);

    /// <summary>
    /// This nested Condicion is a row type, not the listing filter, which is why the filter
    /// parameters below name Dalrazo.Filtros.Condicion in full.
    /// </summary>
    public record Condicion(string? Cod, string? Descrip, string? Fpago_cod, string? Fpago_des, int? Diapag1, int? Diapag2, int? Diapag3,
                            int? Diapag4, string? Fin_mes_sn);

    public record Contacto(string? Contactip_cod, string? Nombre, string? Telefono, string? Email);

    public record Direccion(string? Rsocdir_cod, string? Rsocdir_nom, string? Dir, string? Cod_postal, string? Poblac_cod, string? Poblac_nom,
                            string? Provi_cod, string? Provi_nom, string? Paises_cod, string? Paises_nom, string? Telefono, string? Email, string? Telefax);

    public enum VerificacionRsocial
    {
        Correcto,
        RsocialNoExiste
    }

    /// <summary>
    /// p_emp_cod is nullable here, unlike in most other repository calls.
    /// </summary>
    IEnumerable<Rsocial> DameLista(string p_empgrupo_cod, string? p_emp_cod, Dalrazo.Filtros.Condicion? p_condicion, Ordenacion? p_orden, int? p_pagina, int? p_elementos);

    IEnumerable<Condicion> DameListaCondicion(string p_empgrupo_cod, string p_rsocial_cod, Dalrazo.Filtros.Condicion? p_filtros, Ordenacion? p_orden, int? p_pagina, int? p_elementos);

    IEnumerable<Contacto> DameListaContactos(string p_empgrupo_cod, string p_rsocial_cod, Dalrazo.Filtros.Condicion? p_filtros, Ordenacion? p_orden, int? p_pagina, int? p_elementos);

    IEnumerable<Direccion> DameListaDireccion(string p_empgrupo_cod, string p_rsocial_cod, Dalrazo.Filtros.Condicion? p_filtros, Ordenacion? p_orden, int? p_pagina, int? p_elementos);

    /// <summary>
    /// Takes only p_rsocial_cod, with no company group, unlike every list call of this interface.
    /// </summary>
    VerificacionRsocial VerificaRsocial(string p_rsocial_cod);
}
