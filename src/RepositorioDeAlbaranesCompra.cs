/*
 * Reads purchase delivery notes, with their lines, addresses, discounts and surcharges, and checks
 * the request user's rights on a note or one of its lines, by calling stored procedures and
 * mapping their rows into the interface's record types. Every call runs on the transaction held by
 * the injected unit of work, and passes the fixed literal "C". The list calls also pass the
 * culture name of the request language, plus an options string built from filter, order and
 * paging. Each single-item lookup builds a filter and reuses the matching list method with page 1
 * and one element. VerificaLinea relies on VerificaAlbaran and only checks the line once the note
 * passes.
 */
using Microsoft.Extensions.DependencyInjection;

using Dalrazo.Api.Abstracciones.B2B.Modelos;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Bd.Llamadas;
using Dalrazo.Bd.Servicios;
using Dalrazo.Filtros;
using Dalrazo.Idiomas.Modelos;
using Dalrazo.CasosDeUso.Atributos;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios
{
    [Repositorio(typeof(IRepositorioDeAlbaranesCompra), ServiceLifetime.Scoped)]
    public class RepositorioDeAlbaranesCompra : IRepositorioDeAlbaranesCompra
    {
        /// <summary>
        /// Supplies the transaction for every procedure call in this class.
        /// </summary>
        private readonly IUnidadDeTrabajo unidadDeTrabajo;
        private readonly IdiomaDePeticion idioma;
        /// <summary>
        /// The client code and user name are sent on the list and verification calls, and the agent
        /// code only on DameListaAlbaranes.
        /// </summary>
        private readonly UsuarioDePeticion usuario;

        public RepositorioDeAlbaranesCompra(
            IUnidadDeTrabajo p_unidadDeTrabajo
            , IdiomaDePeticion p_idioma
            , UsuarioDePeticion p_usuario)
        {
            this.unidadDeTrabajo = p_unidadDeTrabajo;
            this.idioma = p_idioma;
            this.usuario = p_usuario;
        }

        /// <summary>
        /// This is read again on every call rather than kept from the constructor, so each
        /// procedure runs on whatever transaction the unit of work holds at that moment.
        /// </summary>
        private IDbTransaction Transaccion => this.unidadDeTrabajo.Transaccion;

        public IRepositorioDeAlbaranesCompra.Albaran DameFichaAlbaranes(
            string p_empgrupo_cod
            , string p_emp_cod
            , string p_ggalbtip_cod
            , int p_n_albaran)
        {
            // The values are inserted into the filter text between single quotes, the type code
            // with its quotes doubled. The number is quoted like the type code, so the filter
            // receives both as text.
            Filtros.Condicion filtros = Filtros.Condicion.Crea($"(ggalbtip_cod:'{Filtros.Condicion.Escapa(p_ggalbtip_cod)}',n_albaran:'{p_n_albaran}')");
            // No order, page 1 and one element ask the list for a single row. SingleOrDefault
            // yields the default when nothing matches, and throws only if more than one row comes
            // back.
            return DameListaAlbaranes(p_empgrupo_cod, p_emp_cod, filtros, null, 1, 1).SingleOrDefault();
        }

        public IRepositorioDeAlbaranesCompra.Direccion DameFichaDireccion(
            string p_empgrupo_cod
            , string p_emp_cod
            , string p_ggalbtip_cod
            , int p_n_albaran
            , string p_tipo)
        {
            // Only the address type goes into the filter, because the note's identity travels as
            // separate arguments to DameListaDireccion. For example, a type A'B gives the filter
            // (tipo:'A''B').
            Filtros.Condicion filtros = Filtros.Condicion.Crea($"(tipo:'{Filtros.Condicion.Escapa(p_tipo)}')");
            return DameListaDireccion(p_empgrupo_cod, p_emp_cod, p_ggalbtip_cod, p_n_albaran, filtros, null, 1, 1).SingleOrDefault();
        }

        public IRepositorioDeAlbaranesCompra.Linea DameFichaLinea(string p_empgrupo_cod
            , string p_emp_cod
            , string p_ggalbtip_cod
            , int p_n_albaran
            , int p_n_lin)
        {
            // An int needs no escaping. A line number of 3 gives the filter (n_lin:'3'), and the
            // note itself is chosen by the arguments passed to DameListaLineas.
            Filtros.Condicion filtros = Filtros.Condicion.Crea($"(n_lin:'{p_n_lin}')");
            return DameListaLineas(p_empgrupo_cod, p_emp_cod, p_ggalbtip_cod, p_n_albaran, filtros, null, 1, 1).SingleOrDefault();
        }

        public IEnumerable<IRepositorioDeAlbaranesCompra.Albaran> DameListaAlbaranes(
            string p_empgrupo_cod
            , string p_emp_cod
            , Filtros.Condicion p_filtros
            , Filtros.Ordenacion p_orden
            , int? p_pagina
            , int? p_elementos)
        {
            // Filter, order, page and element count may each be null, as the single-item lookups
            // pass a null order.
            string opciones = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);
            // The Select is deferred, so the mapping, and any exception it raises, happens only
            // when the caller enumerates the result. Each !.Value on a nullable column throws
            // InvalidOperationException if the row has a null there: number, client, date and the
            // five amounts must be present, while the other columns pass through as they are.
            return Bd.Cs_b2x_pkg.DAME_LISTA_ALBARAN(Transaccion
                , p_empgrupo_cod
                , p_emp_cod
                , "C"
                , usuario.Ggclipr_cod
                , usuario.Gvagente_cod
                , usuario.Usrnom_cod
                , idioma.CultureInfo.Name
                , opciones).
                Select(p => new IRepositorioDeAlbaranesCompra.Albaran(
                    p.GGALBTIP_COD
                    , p.GGALBTIP_DES
                    , p.N_ALBARAN!.Value
                    , p.GGCLIPR_COD!.Value
                    , p.GGCLIPR_NOM
                    , p.GVAGENTE_COD
                    , p.GVAGENTE_NOM
                    , p.F_ALBARAN!.Value
                    , p.GGESTADO_COD
                    , p.GGESTADO_DES
                    , p.RSOCIAL_COD
                    , p.RSOCIAL_NOM
                    , p.GGMENVIO_COD
                    , p.GGMENVIO_DES
                    , p.PORTPAG
                    , p.ATTE
                    , p.MONEDAS_COD
                    , p.MONEDAS_DES
                    , p.IMPORTE_LINEAS!.Value
                    , p.IMPORTE_DTO!.Value
                    , p.IMPORTE_IMPU!.Value
                    , p.IMPORTE_TOTAL!.Value
                    , p.HIST_SN
                    , p.SU_REF_ALB
                    , p.CLASIFCLI1
                    , p.CLASIFCLI2
                    , p.CLASIFCLI3
                    , p.COMENTARIO
                    , p.IMPORTE_REC!.Value
                    , p.MONEDAS_ISO
                ));
        }

        /// <summary>
        /// This builds DesRec exactly as DameListaRecargos does; only the procedure called differs.
        /// A row with a null base, percentage or amount throws when it is enumerated.
        /// </summary>
        public IEnumerable<IRepositorioDeAlbaranesCompra.DesRec> DameListaDescuentos(
            string p_empgrupo_cod
            , string p_emp_cod
            , string p_ggalbtip_cod
            , int p_n_albaran
            , Filtros.Condicion p_filtros
            , Filtros.Ordenacion p_orden
            , int? p_pagina
            , int? p_elementos)
        {
            string opciones = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);
            // The literal "ALB" and a null argument are fixed here and in the other footer and
            // address calls. No user codes are passed, so VerificaAlbaran is the method in this
            // class that checks the user against a note.
            return
                Bd.Cs_b2x_pkg.DAME_DTOS_PIE(Transaccion
                , p_empgrupo_cod
                , p_emp_cod
                , "C"
                , "ALB"
                , p_ggalbtip_cod
                , p_n_albaran
                , null
                , idioma.CultureInfo.Name
                , opciones).
                Select(d => new IRepositorioDeAlbaranesCompra.DesRec(
                    d.GGDTOTIP_COD,
                    d.GGDTOTIP_DES,
                    d.BASE!.Value,
                    d.PJ_DTO!.Value,
                    d.IMPORTE!.Value,
                    d.MONEDAS_COD,
                    d.MONEDAS_DES,
                    d.MONEDAS_ISO
                ));
        }

        /// <summary>
        /// Every column is passed through without .Value, so null address fields reach the
        /// Direccion record unchanged and never throw here.
        /// </summary>
        public IEnumerable<IRepositorioDeAlbaranesCompra.Direccion> DameListaDireccion(
            string p_empgrupo_cod
            , string p_emp_cod
            , string p_ggalbtip_cod
            , int p_n_albaran
            , Filtros.Condicion p_filtros
            , Filtros.Ordenacion p_orden
            , int? p_pagina
            , int? p_elementos)
        {
            string opciones = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);
            return Bd.Cs_b2x_pkg.DAME_LISTA_DIRDOCUM(Transaccion
                , p_empgrupo_cod
                , p_emp_cod
                , "C"
                , "ALB"
                , p_ggalbtip_cod
                , p_n_albaran
                , null
                , idioma.CultureInfo.Name
                , opciones
            ).
            Select(d => new IRepositorioDeAlbaranesCompra.Direccion(
                d.TIPO
                , d.RSOCDIR_COD
                , d.RSOCDIR_NOM
                , d.DIR
                , d.COD_POSTAL
                , d.POBLAC_COD
                , d.POBLAC_NOM
                , d.PROVI_COD
                , d.PROVI_NOM
                , d.PAISES_COD
                , d.PAISES_NOM
                , d.TELEFONO
                , d.EMAIL
                , d.TELEFAX
            ));
        }

        /// <summary>
        /// The `!` on string columns only quiets the compiler and checks nothing, so a null code or
        /// description still reaches the Linea record. The `.Value` columns (quantity, price,
        /// average discount and amount) do throw on null.
        /// </summary>
        public IEnumerable<IRepositorioDeAlbaranesCompra.Linea> DameListaLineas(
            string p_empgrupo_cod
            , string p_emp_cod
            , string p_ggalbtip_cod
            , int p_n_albaran
            , Filtros.Condicion p_filtros
            , Filtros.Ordenacion p_orden
            , int? p_pagina
            , int? p_elementos)
        {
            string opciones = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);
            return Bd.Cs_b2x_pkg.DAME_LINEAS_ALB(Transaccion
                , p_empgrupo_cod
                , p_emp_cod
                , "C"
                , p_ggalbtip_cod
                , p_n_albaran
                , idioma.CultureInfo.Name
                , opciones
                ).
                Select(l => new IRepositorioDeAlbaranesCompra.Linea(
                    int.Parse(l.N_LIN!),
                    l.GAART_COD!,
                    l.GAART_DES!,
                    l.DESCRIP!,
                    l.GAALMNOM_COD!,
                    l.GAALMNOM_DES!,
                    l.C_UNI1!.Value,
                    l.GAUNITIP_UNI1!,
                    l.GAUNITIP_UNI1_DES!,
                    l.PR_PRECIO!.Value,
                    l.PJ_DTOMED!.Value,
                    l.IMPORTE!.Value,
                    l.HIST_SN,
                    l.MONEDAS_COD!,
                    l.MONEDAS_DES!,
                    l.MONEDAS_ISO
                )
            );
        }

        /// <summary>
        /// The arguments and the mapping to DesRec are the same as in DameListaDescuentos.
        /// </summary>
        public IEnumerable<IRepositorioDeAlbaranesCompra.DesRec> DameListaRecargos(
            string p_empgrupo_cod
            , string p_emp_cod
            , string p_ggalbtip_cod
            , int p_n_albaran
            , Filtros.Condicion p_filtros
            , Filtros.Ordenacion p_orden
            , int? p_pagina
            , int? p_elementos)
        {
            string opciones = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);
            return Bd.Cs_b2x_pkg.DAME_REC_PIE(Transaccion
                , p_empgrupo_cod
                , p_emp_cod
                , "C"
                , "ALB"
                , p_ggalbtip_cod
                , p_n_albaran
                , null
                , idioma.CultureInfo.Name
                , opciones).
                Select(d => new IRepositorioDeAlbaranesCompra.DesRec(
                    d.GGDTOTIP_COD,
                    d.GGDTOTIP_DES,
                    d.BASE!.Value,
                    d.PJ_DTO!.Value,
                    d.IMPORTE!.Value,
                    d.MONEDAS_COD,
                    d.MONEDAS_DES,
                    d.MONEDAS_ISO
                ));
        }

        /// <summary>
        /// Converts the numeric code returned by the header check into a VerificacionAlbaran, and
        /// the table depends on whether the caller wants to view or to modify.
        /// </summary>
        public IRepositorioDeAlbaranesCompra.VerificacionAlbaran VerificaAlbaran(
            string p_empgrupo_cod,
            string p_emp_cod,
            string p_ggalbtip_cod,
            int p_n_albaran,
            IRepositorioDeAlbaranesCompra.Permite p_permite)
        {
            decimal? permiso;
            // Here "ALB" goes after the note number, a different position from the list calls. The
            // result comes back only through the out parameter.
            Bd.Cs_b2x_verif_pkg.VERIF_CAB_DOCUM(Transaccion
                , p_empgrupo_cod
                , p_emp_cod
                , "C"
                , p_ggalbtip_cod
                , p_n_albaran
                , "ALB"
                , usuario.Ggclipr_cod
                , usuario.Usrnom_cod
                , out permiso);

            // Codes 0, 1 and 2 mean the same for both permissions, while 3 allows viewing but
            // denies modifying. For example, permiso 3 with Permite.Ver gives EJECUCION_CORRECTA,
            // and with Permite.Modificar gives ERROR_SIN_AUTORIZACION. A null or any other code,
            // or an unlisted Permite value, throws NotSupportedException.
            return p_permite switch
            {
                IRepositorioDeAlbaranesCompra.Permite.Ver => permiso switch
                {
                    0 => IRepositorioDeAlbaranesCompra.VerificacionAlbaran.EJECUCION_CORRECTA,
                    1 => IRepositorioDeAlbaranesCompra.VerificacionAlbaran.ERROR_SIN_AUTORIZACION,
                    2 => IRepositorioDeAlbaranesCompra.VerificacionAlbaran.ERROR_NO_EXISTE,
                    3 => IRepositorioDeAlbaranesCompra.VerificacionAlbaran.EJECUCION_CORRECTA,
                    _ => throw new System.NotSupportedException(),
                },
                IRepositorioDeAlbaranesCompra.Permite.Modificar => permiso switch
                {
                    0 => IRepositorioDeAlbaranesCompra.VerificacionAlbaran.EJECUCION_CORRECTA,
                    1 => IRepositorioDeAlbaranesCompra.VerificacionAlbaran.ERROR_SIN_AUTORIZACION,
                    2 => IRepositorioDeAlbaranesCompra.VerificacionAlbaran.ERROR_NO_EXISTE,
                    3 => IRepositorioDeAlbaranesCompra.VerificacionAlbaran.ERROR_SIN_AUTORIZACION,
                    _ => throw new System.NotSupportedException(),
                },
                _ => throw new System.NotSupportedException(),
            };
        }


        /// <summary>
        /// Checks the note first and the line second, so a line is never reported as accessible
        /// when its note is not.
        /// </summary>
        public IRepositorioDeAlbaranesCompra.VerificacionAlbaran VerificaLinea(
            string p_empgrupo_cod
            , string p_emp_cod
            , string p_ggalbtip_cod
            , int p_n_albaran
            , int p_n_linea
            , IRepositorioDeAlbaranesCompra.Permite p_permite)
        {
            IRepositorioDeAlbaranesCompra.VerificacionAlbaran permisoCab = VerificaAlbaran(p_empgrupo_cod,
                p_emp_cod,
                p_ggalbtip_cod,
                p_n_albaran,
                p_permite);
            // A failing header result, such as ERROR_NO_EXISTE for a missing note, is returned as
            // is, and the line procedure is not called.
            if (permisoCab != IRepositorioDeAlbaranesCompra.VerificacionAlbaran.EJECUCION_CORRECTA)
                return permisoCab;
            decimal? permiso;
            // The two nulls fill slots that precede the line number, and the user's client code
            // and name are passed as in the header check.
            Bd.Cs_b2x_verif_pkg.VERIF_LINEA_DOCUM(Transaccion
                , p_empgrupo_cod
                , p_emp_cod
                , "C"
                , p_ggalbtip_cod
                , p_n_albaran
                , null
                , null
                , p_n_linea
                , "ALB"
                , usuario.Ggclipr_cod
                , usuario.Usrnom_cod
                , out permiso);

            // Uses the same code table as VerificaAlbaran, so code 3 on a line again allows
            // viewing but not modifying, and null or unknown codes throw NotSupportedException.
            return p_permite switch
            {
                IRepositorioDeAlbaranesCompra.Permite.Ver => permiso switch
                {
                    0 => IRepositorioDeAlbaranesCompra.VerificacionAlbaran.EJECUCION_CORRECTA,
                    1 => IRepositorioDeAlbaranesCompra.VerificacionAlbaran.ERROR_SIN_AUTORIZACION,
                    2 => IRepositorioDeAlbaranesCompra.VerificacionAlbaran.ERROR_NO_EXISTE,
                    3 => IRepositorioDeAlbaranesCompra.VerificacionAlbaran.EJECUCION_CORRECTA,
                    _ => throw new System.NotSupportedException(),
                },
                IRepositorioDeAlbaranesCompra.Permite.Modificar => permiso switch
                {
                    0 => IRepositorioDeAlbaranesCompra.VerificacionAlbaran.EJECUCION_CORRECTA,
                    1 => IRepositorioDeAlbaranesCompra.VerificacionAlbaran.ERROR_SIN_AUTORIZACION,
                    2 => IRepositorioDeAlbaranesCompra.VerificacionAlbaran.ERROR_NO_EXISTE,
                    3 => IRepositorioDeAlbaranesCompra.VerificacionAlbaran.ERROR_SIN_AUTORIZACION,
                    _ => throw new System.NotSupportedException(),
                },
                _ => throw new System.NotSupportedException(),
            };
        }
    }
}
