/*
 * Manages login users through the CS_ACCLOGIN_PKG routines: creating, deleting and changing them,
 * and reading them as paged lists. Every call runs in the unit-of-work transaction, and both
 * update methods also send the request user's profile. DameUsuario and DameListaUsuariosXCliente
 * each build a filter and go through DameLista. DameLista queries with the fixed "B2B" argument
 * and wraps the rows in a paged listing.
 */
using Dalrazo.Api.Abstracciones.B2B.Modelos;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Bd.Llamadas;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Jsons.Modelos;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CS_ACCLOGIN_PKG = Dalrazo.Bd.Cs_acclogin_pkg;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios;

[Repositorio(typeof(IRepositorioDeUsuarios), Microsoft.Extensions.DependencyInjection.ServiceLifetime.Scoped)]
public class RepositorioDeUsuarios : IRepositorioDeUsuarios
{
    private readonly Bd.Servicios.IUnidadDeTrabajo unidadDeTrabajo;
    /// <summary>
    /// The request's user; only its Perfil is read, turned into a string, by ActualizaUsuario and
    /// ActualizaYo.
    /// </summary>
    private readonly UsuarioDePeticion usuario;

    private IDbTransaction Transaccion => this.unidadDeTrabajo.Transaccion;

    public RepositorioDeUsuarios
    (
        Bd.Servicios.IUnidadDeTrabajo p_unidadDeTrabajo,
        UsuarioDePeticion p_usuario
       ) : base()
    {
        this.unidadDeTrabajo = p_unidadDeTrabajo;
        this.usuario = p_usuario;
    }

    /// <summary>
    /// The routine receives the user type twice: once as given, and once mapped by the switch at
    /// the end. The switch turns "C" into "V", "S" or "P" into "C", and any other value, null
    /// included, into null. The type is passed ahead of the group and company codes, not in
    /// parameter order.
    /// </summary>
    public void CreaUsuario
    (
        string p_email,
        string p_modulo,
        string p_empgrupo_cod,
        string p_emp_cod,
        string p_tip_user,
        int? p_xxx_cod,
        string p_usrnom_cod
    )
    {
        CS_ACCLOGIN_PKG.CREARUSUARIO
        (
            this.Transaccion,
            p_email,
            p_modulo,
            p_tip_user,
            p_empgrupo_cod,
            p_emp_cod,
            p_xxx_cod,
            p_usrnom_cod,
            p_tip_user switch
            {
                "C" => "V",
                "S" or "P" => "C",
                _ => null
            }
        );
    }

    /// <summary>
    /// Looks up one user by email through DameLista with page 1 of one element and no ordering;
    /// returns null when no user matches.
    /// </summary>
    public IRepositorioDeUsuarios.Usuario? DameUsuario
    (
        string p_email
    )
    {
        // The email goes into the filter text with its quotes doubled, so it stays one value.
        Condicion cnd = Condicion.Crea("(email:'" + Condicion.Escapa(p_email) + "')");

        return this.DameLista(cnd, null, 1, 1).Elementos.SingleOrDefault();
    }

    public ListadoPaginado<IRepositorioDeUsuarios.Usuario> DameLista
    (
        Condicion p_condicion,
        Ordenacion p_orden,
        int? p_pagina,
        int? p_elementos
    )
    {
        // Builds the options with OpcionesCarga, not the OpcionesListado the other repositories
        // use; page and size are also handed on to DameListadoPaginado.
        string mOpciones = LlamadasDalrazo.OpcionesCarga(p_condicion, p_orden, p_pagina, p_elementos);

        // The mapped rows go to DameListadoPaginado without ToArray; XXX_COD is cast to int only
        // when present, so a missing code stays null.
        return UtilidadesFiltros.DameListadoPaginado
        (
            CS_ACCLOGIN_PKG
                .DAME_LISTA_USUARIOS(this.Transaccion, "B2B", mOpciones)
                .Select
                (
                    p =>
                        new IRepositorioDeUsuarios.Usuario
                        (
                            p.EMAIL,
                            p.TIP_USER,
                            p.XXX_COD == null ? null : (int)p.XXX_COD,
                            p.USRNOM_COD,
                            p.NOMBRE,
                            p.EMPGRUPO_COD,
                            p.EMPGRUPO_NOM,
                            p.EMP_COD,
                            p.EMP_NOM,
                            p.IDIOMAS_COD,
                            p.IDIOMAS_DES,
                            p.CULTURE_INFO
                        )
                ),
            p_pagina,
            p_elementos
        );
    }

    /// <summary>
    /// Deletes the user for this email and module inside the current transaction.
    /// </summary>
    public void BorraUsuario(string p_email, string p_modulo) => CS_ACCLOGIN_PKG
        .BORRAUSUARIO(this.Transaccion, p_email, p_modulo);

    /// <summary>
    /// Each patchable field is pulled from the operations with JsonPatch.Extrae and passed as three
    /// values: Item3, then Item2, then Item1 as "S" for true or "N" for false. The call sends them
    /// in the order type, group, company, then xxx_cod, which differs from the extraction order.
    /// xxx_cod is extracted as a string, though CreaUsuario takes it as an int.
    /// </summary>
    public void ActualizaUsuario(string p_email, string p_modulo, JsonPatchOperacion[] p_valores)
    {
        var tip_user = JsonPatch.Extrae<string>(p_valores, "/tip_user");
        var xxx_cod = JsonPatch.Extrae<string>(p_valores, "/xxx_cod");

        var empgrupo_cod = JsonPatch.Extrae<string>(p_valores, "/empgrupo_cod");
        var emp_cod = JsonPatch.Extrae<string>(p_valores, "/emp_cod");

        Dalrazo.Bd.Cs_acclogin_pkg.MODIFICAUSUARIO
        (
            this.Transaccion,
            p_email,
            p_modulo,
            this.usuario.Perfil.ToString(),
            tip_user.Item3,
            tip_user.Item2,
            tip_user.Item1 ? "S" : "N",
            empgrupo_cod.Item3,
            empgrupo_cod.Item2,
            empgrupo_cod.Item1 ? "S" : "N",
            emp_cod.Item3,
            emp_cod.Item2,
            emp_cod.Item1 ? "S" : "N",
            xxx_cod.Item3,
            xxx_cod.Item2,
            xxx_cod.Item1 ? "S" : "N"
        );
    }

    /// <summary>
    /// Works like ActualizaUsuario, but only the group and company codes are read from the patch
    /// and sent to MODIFICAYO.
    /// </summary>
    public void ActualizaYo(string p_email, string p_modulo, JsonPatchOperacion[] p_valores)
    {
        var empgrupo_cod = JsonPatch.Extrae<string>(p_valores, "/empgrupo_cod");
        var emp_cod = JsonPatch.Extrae<string>(p_valores, "/emp_cod");

        Dalrazo.Bd.Cs_acclogin_pkg.MODIFICAYO
        (
            this.Transaccion,
            p_email,
            p_modulo,
            this.usuario.Perfil.ToString(),
            empgrupo_cod.Item3,
            empgrupo_cod.Item2,
            empgrupo_cod.Item1 ? "S" : "N",
            emp_cod.Item3,
            emp_cod.Item2,
            emp_cod.Item1 ? "S" : "N"
        );
    }

    public IEnumerable<IRepositorioDeUsuarios.Usuario> DameListaUsuariosXCliente
    (
        string p_tip_user,
        int p_ggclipr_cod
    )
    {
        // Both values go into the filter text, the type with its quotes doubled; with no page or
        // size, all matching users are returned.
        Condicion cnd = Condicion.Crea($"(tip_user:'{Condicion.Escapa(p_tip_user)}',xxx_cod:'{p_ggclipr_cod}')");

        // Only Elementos of the paged listing is returned, so the caller gets the users without
        // paging details.
        return this.DameLista
        (
            cnd,
            null,
            null,
            null
        ).Elementos;
    }

}
