/*
 * Declares the supplier store: a full Proveedor with a nested Rsoccondi, and the addresses,
 * contacts and observations of one p_ggclipr_cod. Two checks answer with VerificacionProveedor,
 * and DameIndicador returns a loosely typed value. Single reads are declared nullable, so a caller
 * must handle a null result, while lists take filter, order, page and size.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeProveedores
{
    /// <summary>
    /// Nested in every Proveedor as its last field, next to the Rsoccondi_def string; each of the
    /// four Diapag values is nullable.
    /// </summary>
    public record Rsoccondi(string? Descrip, string? Fpago_cod, string? Fpago_des, int? Diapag1, int? Diapag2, int? Diapag3, int? Diapag4, string? Fin_mes_sn);

    /// <summary>
    /// Carries one address flattened into its own fields, apart from the Direccion rows listed by
    /// DameListaDireccion.
    /// </summary>
    public record Proveedor(int Ggclipr_cod, string? Ggclipr_nom, string? Rsocial_cod, string? Rsocial_nom, string? Nombre_registro,
                            string? Ggestado_cod, string? Ggestado_des, string? Web, DateTime? F_ult_ope, string? Ggmenvio_cod, string? Ggmenvio_des,
                            string? Monedas_cod, string? Monedas_des, string? Monedas_tarif_cod, string? Monedas_tarif_des, string? Monedas_tarif_iso,
                            string? Idiomas_cod, string? Idiomas_des, string? Emp_master, string? Emp_master_des, string? Rsocdir_cod, string? Rsocdir_nom,
                            string? Dir, string? Cod_postal, string? Poblac_cod, string? Poblac_nom, string? Provi_cod, string? Provi_nom,
                            string? Paises_cod, string? Paises_nom, string? Telefonos, string? E_mail, string? Telefax, string? Rsoccondi_def,
                            Rsoccondi Rsoccondi);

    public record Direccion(string? Tipo, string? Rsocdir_cod, string? Rsocdir_nom, string? Dir, string? Cod_postal, string? Poblac_cod,
                            string? Poblac_nom, string? Provi_cod, string? Provi_nom, string? Paises_cod, string? Paises_nom,
                            string? Telefono, string? Email, string? Telefax);

    public record Contacto(string? Contactip_cod, string? Nombre, string? Telefono, string? Email);

    public record Observacion(string? Ggobstip_cod, string? Descrip, string? Comentario);

    /// <summary>
    /// The shared answer of VerificaProveedor and VerificaContacto; Correcto is the only value that
    /// reports success.
    /// </summary>
    public enum VerificacionProveedor
    {
        Correcto,
        EmpresaGrupoNoExiste,
        ProveedorNoExiste,
        ContactoErroneo
    }

    /// <summary>
    /// p_tip_user and the nullable p_xxxx_cod go to both the single read and the list.
    /// </summary>
    Proveedor? DameFichaProveedor(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, string p_tip_user, int? p_xxxx_cod);

    IEnumerable<Proveedor> DameListaProveedor(string p_empgrupo_cod, string p_emp_cod, string p_tip_user, int? p_xxxx_cod, Condicion? p_condicion,
                                              Ordenacion? p_orden, int? p_pagina, int? p_elementos);

    VerificacionProveedor VerificaProveedor(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod);

    /// <summary>
    /// Address and contact calls are keyed by group and p_ggclipr_cod without p_emp_cod, unlike the
    /// supplier, observation and indicator calls.
    /// </summary>
    Direccion? DameFichaDireccion(string p_empgrupo_cod, int p_ggclipr_cod, string p_tipo);

    IEnumerable<Direccion> DameListaDireccion(string p_empgrupo_cod, int p_ggclipr_cod, Condicion? p_condicion, Ordenacion? p_orden, int? p_pagina, int? p_elementos);

    IEnumerable<Contacto> DameListaContactos(string p_empgrupo_cod, int p_ggclipr_cod, Condicion? p_filtros, Ordenacion? p_orden, int? p_pagina, int? p_elementos);

    /// <summary>
    /// A contact is found by p_contactip_cod and p_nombre together; VerificaContacto takes the same
    /// pair.
    /// </summary>
    Contacto? DameContacto(string p_empgrupo_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre);

    IEnumerable<Observacion> DameListaObservacion(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, Condicion? p_filtros,
                                                  Ordenacion? p_orden, int? p_pagina, int? p_elementos);

    /// <summary>
    /// Returns object, so the caller must know which type the named p_indicador yields.
    /// </summary>
    object DameIndicador(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, string p_indicador);

    VerificacionProveedor VerificaContacto(string p_empgrupo_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre);
}
