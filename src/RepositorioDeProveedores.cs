/*
 * Reads proveedor data through stored procedures: records, addresses, contacts, observations and
 * single indicator values, plus two verification checks. Every call runs inside the unit of work's
 * current transaction, and the list and indicator calls also pass the request culture name. Each
 * single-record lookup builds a filter condition and reuses the matching list method with page 1
 * and one element, then takes at most one result. Each verification maps a numeric result code to
 * an enum value and throws NotSupportedException for any code it does not map.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Bd.Llamadas;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Idiomas.Modelos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static Dalrazo.Bd.Cs_b2x_pkg;
using static Dalrazo.Bd.Cs_b2x_verif_pkg;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios
{
    [Repositorio(typeof(IRepositorioDeProveedores), ServiceLifetime.Scoped)]
    public class RepositorioDeProveedores : IRepositorioDeProveedores
    {
        private readonly IUnidadDeTrabajo unidadDeTrabajo;
        /// <summary>
        /// Supplies CultureInfo.Name, for example "es-ES". DameListaProveedor, DameListaDireccion,
        /// DameListaContactos, DameListaObservacion and DameIndicador pass it to the database; the
        /// two verification calls do not.
        /// </summary>
        private readonly IdiomaDePeticion idioma;

        public RepositorioDeProveedores(IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma)
        {
            unidadDeTrabajo = p_unidadDeTrabajo;
            idioma = p_idioma;
        }

        /// <summary>
        /// Read on each call rather than stored at construction, so every query joins the
        /// transaction the unit of work holds at that moment.
        /// </summary>
        private IDbTransaction Transaccion => unidadDeTrabajo.Transaccion;

        public IRepositorioDeProveedores.Proveedor? DameFichaProveedor(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, string p_tip_user, int? p_xxxx_cod)
        {
            // The integer code needs no escaping. For example, 42 produces "(ggclipr_cod:'42')".
            // The call below asks DameListaProveedor for page 1 with one element. SingleOrDefault
            // returns null when no row matches and throws if more than one comes back.
            var filtro = Dalrazo.Filtros.Condicion.Crea($"(ggclipr_cod:'{p_ggclipr_cod}')");

            return DameListaProveedor(p_empgrupo_cod, p_emp_cod,p_tip_user,p_xxxx_cod, filtro, null, 1, 1).SingleOrDefault();
        }


        public IEnumerable<IRepositorioDeProveedores.Proveedor> DameListaProveedor(string p_empgrupo_cod, string p_emp_cod, string p_tip_user, int? p_xxxx_cod, Condicion? p_condicion, Ordenacion? p_orden, int? p_pagina, int? p_elementos)
        {
            var opciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_orden, p_pagina, p_elementos);
        
            // The literal "C" goes to every database call in this class. GGCLIPR_COD is unwrapped
            // with .Value, so the Proveedor gets a non-nullable code. The DESCRIP, FPAGO, DIAPAG
            // and FIN_MES_SN columns of the same row are nested into one Rsoccondi. As a result,
            // each Proveedor carries exactly one Rsoccondi.
            return DAME_LISTA_PROVEEDOR(Transaccion, p_empgrupo_cod, p_emp_cod, "C",p_tip_user,p_xxxx_cod,idioma.CultureInfo.Name, opciones)
                .Select(p => new IRepositorioDeProveedores.Proveedor(
                    p.GGCLIPR_COD.Value,
                    p.GGCLIPR_NOM,
                    p.RSOCIAL_COD,
                    p.RSOCIAL_NOM,
                    p.NOMBRE_REGISTRO,
                    p.GGESTADO_COD,
                    p.GGESTADO_DES,
                    p.WEB,
                    p.F_ULT_OPE,
                    p.GGMENVIO_COD,
                    p.GGMENVIO_DES,
                    p.MONEDAS_COD,
                    p.MONEDAS_DES,
                    p.MONEDAS_TARIF_COD,
                    p.MONEDAS_TARIF_DES,
                    p.MONEDAS_TARIF_ISO,
                    p.IDIOMAS_COD,
                    p.IDIOMAS_DES,
                    p.EMP_MASTER,
                    p.EMP_MASTER_DES,
                    p.RSOCDIR_COD,
                    p.RSOCDIR_NOM,
                    p.DIR,
                    p.COD_POSTAL,
                    p.POBLAC_COD,
                    p.POBLAC_NOM,
                    p.PROVI_COD,
                    p.PROVI_NOM,
                    p.PAISES_COD,
                    p.PAISES_NOM,
                    p.TELEFONOS,
                    p.E_MAIL,
                    p.TELEFAX,
                    p.RSOCCONDI_DEF,
                    new IRepositorioDeProveedores.Rsoccondi(
                        p.DESCRIP, p.FPAGO_COD, p.FPAGO_DES, p.DIAPAG1, p.DIAPAG2, p.DIAPAG3, p.DIAPAG4, p.FIN_MES_SN
                        
                        )))
                .ToArray();
        }

        public IRepositorioDeProveedores.VerificacionProveedor VerificaProveedor(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod)
        {
            // The outcome arrives only through the out parameter. p_emp_cod is not part of this
            // call.
            VERIF_CLIENTE(Transaccion, p_empgrupo_cod, "C", p_ggclipr_cod, null, out decimal? resultado);

            // Mapping: 0 gives Correcto, 1 gives EmpresaGrupoNoExiste and 2 gives
            // ProveedorNoExiste. Any other code, null included, falls to the discard arm and
            // throws.
            return resultado switch
            {
                0 => IRepositorioDeProveedores.VerificacionProveedor.Correcto,
                1 => IRepositorioDeProveedores.VerificacionProveedor.EmpresaGrupoNoExiste,
                2 => IRepositorioDeProveedores.VerificacionProveedor.ProveedorNoExiste,
                _ => throw new NotSupportedException()
            };
        }

        public IRepositorioDeProveedores.Direccion? DameFichaDireccion(string p_empgrupo_cod, int p_ggclipr_cod, string p_tipo)
        {
            // p_tipo is a string placed between quotes, so it is run through Escapa first. For
            // example, tipo "F" yields "(tipo:'F')".
            var filtro = Dalrazo.Filtros.Condicion.Crea("(tipo:'" + Dalrazo.Filtros.Condicion.Escapa(p_tipo) + "')");
            

            // This is the same page-1, one-element lookup as DameFichaProveedor. The result is
            // null when no address of that tipo exists.
            return DameListaDireccion(p_empgrupo_cod, p_ggclipr_cod,  filtro, null, 1, 1).SingleOrDefault();
        }

        public IEnumerable<IRepositorioDeProveedores.Direccion> DameListaDireccion(string p_empgrupo_cod, int p_ggclipr_cod, Condicion? p_condicion, Ordenacion? p_orden, int? p_pagina, int? p_elementos)
        {
            var opciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_orden, p_pagina, p_elementos);

            // Passes "C", the ggclipr code, null and "PRO".
            // RepositorioDeRsociales.DameListaDireccion sends null, null, its rsocial code and
            // "RSOC" in those same positions.
            return DAME_LISTA_DIRECCIONES(Transaccion, p_empgrupo_cod, "C", p_ggclipr_cod, null, "PRO", idioma.CultureInfo.Name, opciones)
                .Select(p_registro => new IRepositorioDeProveedores.Direccion(
                    p_registro.TIPO,
                    p_registro.RSOCDIR_COD,
                    p_registro.RSOCDIR_NOM,
                    p_registro.DIR,
                    p_registro.COD_POSTAL,
                    p_registro.POBLAC_COD,
                    p_registro.POBLAC_NOM,
                    p_registro.PROVI_COD,
                    p_registro.PROVI_NOM,
                    p_registro.PAISES_COD,
                    p_registro.PAISES_NOM,
                    p_registro.TELEFONO,
                    p_registro.EMAIL,
                    p_registro.TELEFAX))
                .ToArray();
        }
        
        public IEnumerable<IRepositorioDeProveedores.Contacto> DameListaContactos(string p_empgrupo_cod, int p_ggclipr_cod, Condicion? p_filtros, Ordenacion? p_orden, int? p_pagina, int? p_elementos)
        {
            var opciones = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);

            // Uses the same argument pattern as DameListaDireccion: "C", the ggclipr code, null
            // for the next position, and "PRO".
            return DAME_LISTA_CONTACTOS(Transaccion, p_empgrupo_cod, "C", p_ggclipr_cod, null, "PRO", idioma.CultureInfo.Name, opciones)
                .Select(p_registro => new IRepositorioDeProveedores.Contacto(
                    p_registro.CONTACTIP_COD,
                    p_registro.NOMBRE,
                    p_registro.TELEFONO,
                    p_registro.EMAIL))
                .ToArray();
        }

        public IRepositorioDeProveedores.Contacto? DameContacto(string p_empgrupo_cod, int p_ggclipr_cod, string p_contactip_cod,string p_nombre)
        {
            // Both keys are escaped and combined in one condition. For example, codes "A" and "B"
            // give "(contactip_cod:'A',nombre:'B')". A contact is found only when both match.
            var filtro = Condicion.Crea($"(contactip_cod:'{Condicion.Escapa(p_contactip_cod)}',nombre:'{Condicion.Escapa(p_nombre)}')");
            return DameListaContactos(p_empgrupo_cod, p_ggclipr_cod, filtro,null, 1, 1).SingleOrDefault();
        }
        public IEnumerable<IRepositorioDeProveedores.Observacion> DameListaObservacion(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod,Condicion? p_filtros, Ordenacion? p_orden, int? p_pagina, int? p_elementos)
        {
            var opciones = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);

            // Unlike the address and contact lists, this call also needs the company code
            // p_emp_cod.
            return DAME_OBSCLIENTE(Transaccion, p_empgrupo_cod, p_emp_cod, "C", p_ggclipr_cod, idioma.CultureInfo.Name, opciones)
                .Select(p_registro => new IRepositorioDeProveedores.Observacion(
                    p_registro.GGOBSTIP_COD,
                    p_registro.DESCRIP,
                    p_registro.COMENTARIO))
                .ToArray();

        }
        public object DameIndicador(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, string p_indicador)
        {
            // Keeps only the VALOR column. The result is null when the indicator yields no row,
            // and SingleOrDefault throws when it yields several. Callers receive an object and
            // must cast it themselves.
            return DAME_INDICADOR(Transaccion, p_empgrupo_cod, p_emp_cod, "C", p_ggclipr_cod, idioma.CultureInfo.Name, p_indicador)
                .Select(p_registro => p_registro.VALOR)
                .SingleOrDefault();
        }

        public IRepositorioDeProveedores.VerificacionProveedor VerificaContacto(string p_empgrupo_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre)
        {
            VERIF_CONTAC_CLI(Transaccion, p_empgrupo_cod, "C", p_ggclipr_cod,p_contactip_cod,p_nombre, out decimal? resultado);

            // Only 0 and 2 are mapped, to Correcto and ContactoErroneo of the proveedor enum. Code
            // 1, null and every other value throw NotSupportedException.
            return resultado switch
            {
                0 => IRepositorioDeProveedores.VerificacionProveedor.Correcto,
                2 => IRepositorioDeProveedores.VerificacionProveedor.ContactoErroneo,
                _ => throw new NotSupportedException()
            };
        }
    }
}
