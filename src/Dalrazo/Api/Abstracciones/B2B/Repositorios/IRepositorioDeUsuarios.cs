/*
 * Declares user storage keyed by email: create, read, list, delete and patch users, with writes
 * also taking a p_modulo, plus a list of the users of one p_tip_user and p_ggclipr_cod.
 */
using Dalrazo.Filtros;
using Dalrazo.Jsons.Modelos;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeUsuarios
{
    public record Usuario(string? Email, string? Tip_user, int? Xxx_cod, string? Usrnom_cod, string? Nombre, string? Empgrupo_cod, string? Empgrupo_nom, string? Emp_cod, string? Emp_nom, string? Idiomas_cod, string? Idiomas_des, string? Culture_info);

    void CreaUsuario(string p_email, string p_modulo, string p_empgrupo_cod, string p_emp_cod, string p_tip_user, int? p_xxx_cod, string p_usrnom_cod);

    Usuario? DameUsuario(string p_email);

    /// <summary>
    /// The only call here that returns a ListadoPaginado, which keeps the page and size asked.
    /// </summary>
    ListadoPaginado<Usuario> DameLista(Condicion p_condicion, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    void BorraUsuario(string p_email, string p_modulo);

    void ActualizaUsuario(string p_email, string p_modulo, JsonPatchOperacion[] p_valores);

    void ActualizaYo(string p_email, string p_modulo, JsonPatchOperacion[] p_valores);

    IEnumerable<Usuario> DameListaUsuariosXCliente(string p_tip_user, int p_ggclipr_cod);
}
