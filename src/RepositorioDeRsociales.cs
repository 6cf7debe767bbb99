/*
 * Reads Rsocial data through stored procedures: the Rsocial list, its Condicion entries, contacts
 * and addresses, plus an existence check. All calls share the unit of work's current transaction.
 * Every call except DAME_LISTA_RSOCIAL and VERIF_RSOCIAL also passes the request culture name. The
 * contact and address lists use the same database calls as RepositorioDeProveedores, but select
 * records by rsocial code with the "RSOC" tag. The check maps a numeric code to an enum and throws
 * for any unmapped code.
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
    [Repositorio(typeof(IRepositorioDeRsociales), ServiceLifetime.Scoped)]
    public class RepositorioDeRsociales : IRepositorioDeRsociales
    {
        private readonly IUnidadDeTrabajo unidadDeTrabajo;
        private readonly IdiomaDePeticion idioma;

        /// <summary>
        /// Evaluated on each access, so every call joins whatever transaction the unit of work
        /// currently holds.
        /// </summary>
        private IDbTransaction Transaccion => unidadDeTrabajo.Transaccion;

        public RepositorioDeRsociales(IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma)
        {
            unidadDeTrabajo = p_unidadDeTrabajo;
            idioma = p_idioma;
        }

        public IEnumerable<IRepositorioDeRsociales.Rsocial> DameLista(string p_empgrupo_cod, string? p_emp_cod, Condicion? p_condicion, Ordenacion? p_orden, int? p_pagina, int? p_elementos)
        {
            var opciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_orden, p_pagina, p_elementos);

            // p_emp_cod is nullable and passed as given. The argument after it is always null.
            // Each row's address and contact columns are flattened into the Rsocial record.
            return DAME_LISTA_RSOCIAL(Transaccion, p_empgrupo_cod, p_emp_cod, null, opciones)
                .Select(p_registro => new IRepositorioDeRsociales.Rsocial(
                    p_registro.RSOCIAL_COD,
                    p_registro.RSOCIAL_NOM,
                    p_registro.NOMBRE_REGISTRO,
                    p_registro.WEB,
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
                    p_registro.TELEFONOS,
                    p_registro.E_MAIL
                    ))
                .ToArray();
        }
        /// <summary>
        /// The return type is the interface's own Condicion record, written fully qualified. The
        /// p_filtros parameter uses the unqualified Condicion that OpcionesListado takes, as in the
        /// other list methods.
        /// </summary>
        public IEnumerable<IRepositorioDeRsociales.Condicion> DameListaCondicion(string p_empgrupo_cod,string p_rsocial_cod, Condicion? p_filtros, Ordenacion? p_orden, int? p_pagina, int? p_elementos)
        {
            var opciones = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);

            // Only the rsocial code, culture name and options reach DAME_CONDICION. The group code
            // is not part of the call.
            return DAME_CONDICION(Transaccion,p_rsocial_cod,idioma.CultureInfo.Name,opciones)
                .Select(p_registro => new IRepositorioDeRsociales.Condicion(
                    p_registro.COD,
                    p_registro.DESCRIP,
                    p_registro.FPAGO_COD,
                    p_registro.FPAGO_DES,
                    p_registro.DIAPAG1,
                    p_registro.DIAPAG2,
                    p_registro.DIAPAG3,
                    p_registro.DIAPAG4,
                    p_registro.FIN_MES_SN
                    ))
                .ToArray();
        }
        public IEnumerable<IRepositorioDeRsociales.Contacto> DameListaContactos(string p_empgrupo_cod, string p_rsocial_cod, Condicion? p_filtros, Ordenacion? p_orden, int? p_pagina, int? p_elementos)
        {
            var opciones = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);

            // The "C" tag and proveedor code positions are null here. The rsocial code with "RSOC"
            // selects the contacts instead.
            return DAME_LISTA_CONTACTOS(Transaccion,p_empgrupo_cod, null, null,p_rsocial_cod,"RSOC",idioma.CultureInfo.Name, opciones)
                .Select(p_registro => new IRepositorioDeRsociales.Contacto(
                    p_registro.CONTACTIP_COD,
                    p_registro.NOMBRE,
                    p_registro.TELEFONO,
                    p_registro.EMAIL
                    ))
                .ToArray();
        }
        public IEnumerable<IRepositorioDeRsociales.Direccion> DameListaDireccion(string p_empgrupo_cod, string p_rsocial_cod, Condicion? p_filtros, Ordenacion? p_orden, int? p_pagina, int? p_elementos)
        {
            var opciones = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);

            // This is the same database call as the proveedor address list, with the proveedor
            // positions null and "RSOC". The TIPO column is not copied into this Direccion.
            return DAME_LISTA_DIRECCIONES(Transaccion, p_empgrupo_cod, null,null,p_rsocial_cod,"RSOC",idioma.CultureInfo.Name,  opciones)
                .Select(p_registro => new IRepositorioDeRsociales.Direccion(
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
                    p_registro.TELEFAX
                    ))
                .ToArray();
        }

        public IRepositorioDeRsociales.VerificacionRsocial VerificaRsocial(string p_rsocial_cod)
        {
            // Unlike the proveedor checks, the result code comes back as the return value, not
            // through an out parameter.
            decimal? resultado=VERIF_RSOCIAL(Transaccion, p_rsocial_cod);

            // 0 gives Correcto and 2 gives RsocialNoExiste. Any other code, null included, throws
            // NotSupportedException.
            return resultado switch
            {
                0 => IRepositorioDeRsociales.VerificacionRsocial.Correcto,
                2 => IRepositorioDeRsociales.VerificacionRsocial.RsocialNoExiste,
                _ => throw new NotSupportedException()
            };
        }
    }
}
