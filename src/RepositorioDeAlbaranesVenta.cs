/*
 * Reads albaranes for the current request through database package functions and turns their rows
 * into the repository's record types. Every query runs on the transaction held by the injected
 * unit of work and sends the request culture name. The note list and the two verification calls
 * also send codes taken from the request user; the address, line, DAME_DTOS_PIE and DAME_REC_PIE
 * queries send none. Each single-record method builds a filter text, calls its list method for
 * page 1 with one element, and takes the only result or null. The verification methods map a
 * numeric process code from the database, together with a Permite value, into a
 * VerificacionAlbaran, and VerificaLinea runs the header check before the line check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Api.Abstracciones.B2B.Modelos;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Bd;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Idiomas.Modelos;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios
{
    /// <summary>
    /// The attribute pairs the class with IRepositorioDeAlbaranesVenta and ServiceLifetime.Scoped.
    /// No field changes after construction, so the instance keeps no state between calls apart from
    /// what its injected services hold.
    /// </summary>
    [Repositorio(typeof(IRepositorioDeAlbaranesVenta), ServiceLifetime.Scoped)]
    public class RepositorioDeAlbaranesVenta : IRepositorioDeAlbaranesVenta
    {
        /// <summary>
        /// Source of the database transaction. This class only reads it and never opens, commits or
        /// disposes it.
        /// </summary>
        private readonly IUnidadDeTrabajo unidadDeTrabajo;
        /// <summary>
        /// Its CultureInfo.Name, for example "es-ES", is sent as p_idiom on every list query here;
        /// the two verification calls do not send it.
        /// </summary>
        private readonly IdiomaDePeticion idioma;
        /// <summary>
        /// Supplies Ggclipr_cod, Gvagente_cod and Usrnom_cod. DameListaAlbaranes sends all three,
        /// the verification calls send Ggclipr_cod and Usrnom_cod, and the other queries send none.
        /// </summary>
        private readonly UsuarioDePeticion usuario;
        /// <summary>
        /// Read on every call rather than captured in the constructor. Each query therefore uses
        /// whatever transaction the unit of work holds at that moment, including one begun after
        /// this repository was built.
        /// </summary>
        private System.Data.IDbTransaction Transaccion => this.unidadDeTrabajo.Transaccion;

        /// <summary>
        /// Only stores the injected services; no database work happens until a method is called.
        /// </summary>
        public RepositorioDeAlbaranesVenta( IUnidadDeTrabajo p_unidadDeTrabajo
                                          , IdiomaDePeticion p_idioma
                                          , UsuarioDePeticion p_usuario
                                          )
        {
            unidadDeTrabajo = p_unidadDeTrabajo;
            idioma = p_idioma;
            usuario = p_usuario;
        }
        /// <summary>
        /// Returns one page of notes for the request user. Filter, order and paging go into the
        /// package call as options, and the same page and size are given again to
        /// DameListadoPaginado to build the returned wrapper. A null page or size is passed
        /// unchanged to both.
        /// </summary>
        public ListadoPaginado<IRepositorioDeAlbaranesVenta.Albaran> DameListaAlbaranes( string p_empgrupo_cod
                                                                                       , string p_emp_cod
                                                                                       , Condicion p_filtros
                                                                                       , Ordenacion p_orden
                                                                                       , int? p_pagina
                                                                                       , int? p_elementos
                                                                                       )
        {
            // This is the only query in the class that builds its options with OpcionesCarga;
            // every other list uses OpcionesListado.
            var LL_opciones = LlamadasDalrazo.OpcionesCarga( p_filtros
                                                         , p_orden
                                                         , p_pagina
                                                         , p_elementos);
            // "V" is the same fixed type code sent by every query in this class. Unlike the
            // address, line, DAME_DTOS_PIE and DAME_REC_PIE queries, this call also sends the
            // user's client, agent and user codes.
            var LL_listado = Cs_b2x_pkg.DAME_LISTA_ALBARAN( Transaccion: this.Transaccion
                                                          , p_empgrupo_cod: p_empgrupo_cod
                                                          , p_emp_cod: p_emp_cod
                                                          , p_gentip_cod: "V"
                                                          , p_ggclipr_cod: this.usuario.Ggclipr_cod
                                                          , p_gvagente_cod: this.usuario.Gvagente_cod
                                                          , p_usrnom_cod: this.usuario.Usrnom_cod
                                                          , p_idiom: this.idioma.CultureInfo.Name
                                                          , p_opciones: LL_opciones
                                                          );
            // Each row is copied field by field by a static lambda that captures nothing from the
            // repository. N_ALBARAN, GGCLIPR_COD and the IMPORTE columns are read with !.Value,
            // and F_ALBARAN goes through an explicit DateTime cast. A null in any of these makes
            // the conversion throw once that row is reached. The ! on HIST_SN is only a compiler
            // annotation and lets a null through unchanged.
            var LL_albaranes = LL_listado.Select( static p => new IRepositorioDeAlbaranesVenta.Albaran( GGALBTIP_COD: p.GGALBTIP_COD
                                                                                                      , GGALBTIP_DES: p.GGALBTIP_DES
                                                                                                      , N_ALBARAN: p.N_ALBARAN!.Value
                                                                                                      , GGCLIPR_COD: p.GGCLIPR_COD!.Value
                                                                                                      , GGCLIPR_NOM: p.GGCLIPR_NOM
                                                                                                      , GVAGENTE_COD: p.GVAGENTE_COD
                                                                                                      , GVAGENTE_NOM: p.GVAGENTE_NOM
                                                                                                      , F_ALBARAN: (DateTime)p.F_ALBARAN!
                                                                                                      , GGESTADO_COD: p.GGESTADO_COD
                                                                                                      , GGESTADO_DES: p.GGESTADO_DES
                                                                                                      , RSOCIAL_COD: p.RSOCIAL_COD
                                                                                                      , RSOCIAL_NOM: p.RSOCIAL_NOM
                                                                                                      , GGMENVIO_COD: p.GGMENVIO_COD
                                                                                                      , GGMENVIO_DES: p.GGMENVIO_DES
                                                                                                      , PORTPAG: p.PORTPAG
                                                                                                      , ATTE: p.ATTE
                                                                                                      , MONEDAS_COD: p.MONEDAS_COD
                                                                                                      , MONEDAS_DES: p.MONEDAS_DES
                                                                                                      , IMPORTE_LINEAS: p.IMPORTE_LINEAS!.Value
                                                                                                      , IMPORTE_DTO: p.IMPORTE_DTO!.Value
                                                                                                      , IMPORTE_IMPU: p.IMPORTE_IMPU!.Value
                                                                                                      , IMPORTE_TOTAL: p.IMPORTE_TOTAL!.Value
                                                                                                      , HIST_SN: p.HIST_SN!
                                                                                                      , SU_REF_ALB: p.SU_REF_ALB
                                                                                                      , CLASIFCLI1: p.CLASIFCLI1
                                                                                                      , CLASIFCLI2: p.CLASIFCLI2
                                                                                                      , CLASIFCLI3: p.CLASIFCLI3
                                                                                                      , COMENTARIO: p.COMENTARIO
                                                                                                      , IMPORTE_REC: p.IMPORTE_REC!.Value
                                                                                                      , MONEDAS_ISO: p.MONEDAS_ISO
                                                                                                      )
                                                               );
            // The mapped rows are still a deferred Select at this point. DameListadoPaginado
            // receives them with the requested page and size and produces the ListadoPaginado
            // returned to the caller.
            var LL_listadoPaginado = UtilidadesFiltros.DameListadoPaginado( LL_albaranes
                                                                          , p_pagina
                                                                          , p_elementos);
            return LL_listadoPaginado;
        }

        /// <summary>
        /// Returns null both when no note has this type and number and when the list does not
        /// return it for this user, so the two cases look the same from here; VerificaAlbaran
        /// reports NoEncontrado and SinPermisos separately.
        /// </summary>
        public IRepositorioDeAlbaranesVenta.Albaran? DameFichaAlbaranes( string p_empgrupo_cod
                                                                       , string p_emp_cod
                                                                       , string p_ggalbtip_cod
                                                                       , int p_n_albaran
                                                                       )
        {
            // The note is found by filtering the list by type and number, so it goes through the
            // same user visibility rules as the list. The type code is inserted between quotes into
            // the filter text, with its own quotes doubled so that it stays one value.
            string LL_filtro = $"(ggalbtip_cod:'{Condicion.Escapa(p_ggalbtip_cod)}',n_albaran:'{p_n_albaran}')";
            // With type "A" and number 42 the text becomes (ggalbtip_cod:'A',n_albaran:'42'),
            // which Condicion.Crea turns into the condition passed as p_filtros. The number is an
            // int, so it is written as plain digits and needs no escaping.
            var LL_condiciones = Condicion.Crea( filtro: LL_filtro );

            // A page of one element is enough because type plus number pick one note.
            var LL_listado = DameListaAlbaranes( p_empgrupo_cod: p_empgrupo_cod
                                                , p_emp_cod: p_emp_cod
                                                , p_filtros: LL_condiciones
                                                , p_orden: null
                                                , p_pagina: 1
                                                , p_elementos: 1
                                                );
            // SingleOrDefault gives null on an empty page and the single element otherwise. It
            // throws InvalidOperationException only if the page holds more than one element.
            var LL_registro = LL_listado.Elementos.SingleOrDefault();

            return LL_registro;
        }
        /// <summary>
        /// Returns the address rows of one note from DAME_LISTA_DIRDOCUM, with the caller's filter,
        /// order and paging. No user codes are sent, and no ListadoPaginado wrapper is built, so
        /// the caller gets only the rows.
        /// </summary>
        public IEnumerable<IRepositorioDeAlbaranesVenta.Direccion> DameListaDireccion( string p_empgrupo_cod
                                                                                     , string p_emp_cod
                                                                                     , string p_ggalbtip_cod
                                                                                     , int p_n_albaran
                                                                                     , Condicion p_filtros
                                                                                     , Ordenacion p_orden
                                                                                     , int? p_pagina
                                                                                     , int? p_elementos
                                                                                     )
        {
            // Packs the filter, order, page and size into the options object for the package call.
            var LL_opciones = LlamadasDalrazo.OpcionesListado( p_filtros
                                                           , p_orden
                                                           , p_pagina
                                                           , p_elementos);
            // Besides "V", this call sends the fixed document code "ALB" along with the note's
            // type and number.
            var LL_listado = Cs_b2x_pkg.DAME_LISTA_DIRDOCUM( Transaccion: this.Transaccion
                                                           , p_empgrupo_cod: p_empgrupo_cod
                                                           , p_emp_cod: p_emp_cod
                                                           , p_gentip_cod: "V"
                                                           , p_doctip_cod: "ALB"
                                                           , p_ggalbtip_cod: p_ggalbtip_cod
                                                           , p_n_albaran: p_n_albaran
                                                           , p_idiom: this.idioma.CultureInfo.Name
                                                           , p_opciones: LL_opciones
                                                           );
            // None of these columns is forced with .Value, so the mapping itself cannot fail on a
            // null column; nulls are copied into the Direccion record as they are.
            var LL_direcciones = LL_listado.Select( static d => new IRepositorioDeAlbaranesVenta.Direccion( TIPO: d.TIPO
                                                                                                          , RSOCDIR_COD: d.RSOCDIR_COD
                                                                                                          , RSOCDIR_NOM: d.RSOCDIR_NOM
                                                                                                          , DIR: d.DIR
                                                                                                          , COD_POSTAL: d.COD_POSTAL
                                                                                                          , POBLAC_COD: d.POBLAC_COD
                                                                                                          , POBLAC_NOM: d.POBLAC_NOM
                                                                                                          , PROVI_COD: d.PROVI_COD
                                                                                                          , PROVI_NOM: d.PROVI_NOM
                                                                                                          , PAISES_COD: d.PAISES_COD
                                                                                                          , PAISES_NOM: d.PAISES_NOM
                                                                                                          , TELEFONO: d.TELEFONO
                                                                                                          , EMAIL: d.EMAIL
                                                                                                          , TELEFAX: d.TELEFAX
                                                                                                          )
                                                                 );

            // Returned without ToArray. The Select runs when the caller enumerates it, and
            // enumerating twice runs the mapping twice.
            return LL_direcciones;
        }
        /// <summary>
        /// Finds one address of a note by its kind, reusing DameListaDireccion with a one-element
        /// page. Returns null when no address of that kind comes back.
        /// </summary>
        public IRepositorioDeAlbaranesVenta.Direccion? DameFichaDireccion( string p_empgrupo_cod
                                                                         , string p_emp_cod
                                                                         , string p_ggalbtip_cod
                                                                         , int p_n_albaran
                                                                         , string p_tipo
                                                                         )
        {
            // The address kind goes into the filter text between quotes with its quotes doubled, the
            // same way as the other lookups.
            var LL_condiciones = Condicion.Crea( filtro: "(tipo:'" + Condicion.Escapa(p_tipo) + "')" );

            // Order is null because at most one row is wanted, and page 1 with one element asks
            // for that row alone.
            var LL_listado = DameListaDireccion( p_empgrupo_cod: p_empgrupo_cod
                                               , p_emp_cod: p_emp_cod
                                               , p_ggalbtip_cod: p_ggalbtip_cod
                                               , p_n_albaran: p_n_albaran
                                               , p_filtros: LL_condiciones
                                               , p_orden: null
                                               , p_pagina: 1
                                               , p_elementos: 1
                                               );
            // This is where the deferred projection is first enumerated. An empty result gives
            // null, and two or more rows would throw InvalidOperationException.
            var LL_registro = LL_listado.SingleOrDefault();

            return LL_registro;
        }
        /// <summary>
        /// Returns the line rows of one note from DAME_LINEAS_ALB and renames several columns on
        /// the way. Like the address list, it sends no user codes and returns a deferred
        /// projection.
        /// </summary>
        public IEnumerable<IRepositorioDeAlbaranesVenta.Linea> DameListaLineas( string p_empgrupo_cod
                                                                              , string p_emp_cod
                                                                              , string p_ggalbtip_cod
                                                                              , int p_n_albaran
                                                                              , Condicion p_filtros
                                                                              , Ordenacion p_orden
                                                                              , int? p_pagina
                                                                              , int? p_elementos
                                                                              )
        {
            var LL_opciones = LlamadasDalrazo.OpcionesListado( p_filtros
                                                           , p_orden
                                                           , p_pagina
                                                           , p_elementos);
            // Sends "V" but, unlike the address, DAME_DTOS_PIE and DAME_REC_PIE calls, passes no
            // "ALB" document code.
            var LL_listado = Cs_b2x_pkg.DAME_LINEAS_ALB( Transaccion: this.Transaccion
                                                       , p_empgrupo_cod: p_empgrupo_cod
                                                       , p_emp_cod: p_emp_cod
                                                       , p_gentip_cod: "V"
                                                       , p_ggalbtip_cod: p_ggalbtip_cod
                                                       , p_n_albaran: p_n_albaran
                                                       , p_idiom: this.idioma.CultureInfo.Name
                                                       , p_opciones: LL_opciones
                                                       );
            // N_LIN arrives as text and is parsed with int.Parse under the current culture, so a
            // value that is not a whole number, or a null, throws while enumerating. C_UNI1
            // becomes CANT, PR_PRECIO becomes ANC, and IMPORTE becomes IMPTEPARCIAL. C_UNI1,
            // PR_PRECIO, PJ_DTOMED and IMPORTE must hold values for .Value, while HIST_SN is
            // copied as it is.
            var LL_lineas = LL_listado.Select( static l => new IRepositorioDeAlbaranesVenta.Linea( N_LIN: int.Parse( l.N_LIN )
                                                                                                 , GAART_COD: l.GAART_COD
                                                                                                 , GAART_DES: l.GAART_DES
                                                                                                 , DESCRIP: l.DESCRIP
                                                                                                 , GAALMNOM_COD: l.GAALMNOM_COD
                                                                                                 , GAALMNOM_DES: l.GAALMNOM_DES
                                                                                                 , CANT: l.C_UNI1!.Value
                                                                                                 , GAUNITIP_UNI1: l.GAUNITIP_UNI1
                                                                                                 , GAUNITIP_UNI1_DES: l.GAUNITIP_UNI1_DES
                                                                                                 , ANC: l.PR_PRECIO!.Value
                                                                                                 , PJ_DTOMED: l.PJ_DTOMED!.Value
                                                                                                 , IMPTEPARCIAL: l.IMPORTE!.Value
                                                                                                 , HIST_SN: l.HIST_SN
                                                                                                 , MONEDAS_COD: l.MONEDAS_COD
                                                                                                 , MONEDAS_DES: l.MONEDAS_DES
                                                                                                 , MONEDAS_ISO: l.MONEDAS_ISO
                                                                                                 )
                             );

            // Deferred like the address list: the parsing and the .Value reads run only when the
            // caller enumerates.
            return LL_lineas;
        }
        /// <summary>
        /// Finds one line of a note by its number through DameListaLineas; null means that no row
        /// matched.
        /// </summary>
        public IRepositorioDeAlbaranesVenta.Linea? DameFichaLinea( string p_empgrupo_cod
                                                                 , string p_emp_cod
                                                                 , string p_ggalbtip_cod
                                                                 , int p_n_albaran
                                                                 , int p_n_lin
                                                                 )
        {
            var LL_filtros = Condicion.Crea( filtro: $"(n_lin:'{p_n_lin}')" );

            // Uses the same one-element page request as the other single-record lookups.
            var LL_listado = DameListaLineas( p_empgrupo_cod: p_empgrupo_cod
                                            , p_emp_cod: p_emp_cod
                                            , p_ggalbtip_cod: p_ggalbtip_cod
                                            , p_n_albaran: p_n_albaran
                                            , p_filtros: LL_filtros
                                            , p_orden: null
                                            , p_pagina: 1
                                            , p_elementos: 1
                                            );
            // A FormatException from int.Parse, or an InvalidOperationException from a null
            // .Value, surfaces here, because this is where the line projection is first
            // enumerated.
            var LL_registro = LL_listado.SingleOrDefault();

            return LL_registro;
        }

        /// <summary>
        /// Returns the DAME_DTOS_PIE rows of one note as DesRec records. DameListaRecargos builds
        /// the same record type from DAME_REC_PIE, and the two bodies differ only in the package
        /// function they call.
        /// </summary>
        public IEnumerable<IRepositorioDeAlbaranesVenta.DesRec> DameListaDescuentos( string p_empgrupo_cod
                                                                                   , string p_emp_cod
                                                                                   , string p_ggalbtip_cod
                                                                                   , int p_n_albaran
                                                                                   , Condicion p_filtros
                                                                                   , Ordenacion p_orden
                                                                                   , int? p_pagina
                                                                                   , int? p_elementos
                                                                                   )
        {
            var LL_opciones = Dalrazo.Filtros.LlamadasDalrazo.OpcionesListado( p_filtros: p_filtros
                                                                         , p_orden: p_orden
                                                                         , p_pagina: p_pagina
                                                                         , p_elementos: p_elementos
                                                                         );
            // Sends "V", "ALB", the note's type and number, and the culture name; no user codes
            // are sent.
            var LL_listado = Dalrazo.Bd.Cs_b2x_pkg.DAME_DTOS_PIE( Transaccion: this.Transaccion
                                                              , p_empgrupo_cod: p_empgrupo_cod
                                                              , p_emp_cod: p_emp_cod
                                                              , p_gentip_cod: "V"
                                                              , p_doctip_cod: "ALB"
                                                              , p_ggalbtip_cod: p_ggalbtip_cod
                                                              , p_n_albaran: p_n_albaran
                                                              , p_idiom: this.idioma.CultureInfo.Name
                                                              , p_opciones: LL_opciones
                                                              );
            // BASE becomes BASEIMP. BASE, PJ_DTO and IMPORTE need values for .Value, while the
            // GGDTOTIP and currency columns are copied as they are.
            var LL_listadoConvertido = LL_listado.Select( static d => new IRepositorioDeAlbaranesVenta.DesRec( GGDTOTIP_COD: d.GGDTOTIP_COD
                                                                                                             , GGDTOTIP_DES: d.GGDTOTIP_DES
                                                                                                             , BASEIMP: d.BASE!.Value
                                                                                                             , PJ_DTO: d.PJ_DTO!.Value
                                                                                                             , IMPORTE: d.IMPORTE!.Value
                                                                                                             , MONEDAS_COD: d.MONEDAS_COD
                                                                                                             , MONEDAS_DES: d.MONEDAS_DES
                                                                                                             , MONEDAS_ISO: d.MONEDAS_ISO
                                                                                                             )
                                                        );

            return LL_listadoConvertido;
        }
        /// <summary>
        /// Asks VERIF_CAB_DOCUM about one note for the request user, then maps the returned process
        /// code together with p_permite into a VerificacionAlbaran.
        /// </summary>
        public IRepositorioDeAlbaranesVenta.VerificacionAlbaran VerificaAlbaran( string p_empgrupo_cod
                                                                               , string p_emp_cod
                                                                               , string p_ggalbtip_cod
                                                                               , int p_n_albaran
                                                                               , IRepositorioDeAlbaranesVenta.Permite p_permite
                                                                               )
        {
            // Sends the user's client and user codes, but not the agent code or the culture name.
            // The outcome comes back only through the p_proceso out value.
            Cs_b2x_verif_pkg.VERIF_CAB_DOCUM( Transaccion: this.Transaccion
                                            , p_empgrupo_cod: p_empgrupo_cod
                                            , p_emp_cod: p_emp_cod
                                            , p_gentip_cod: "V"
                                            , p_ggalbtip_cod: p_ggalbtip_cod
                                            , p_n_albaran: p_n_albaran
                                            , p_doctip_cod: "ALB"
                                            , p_ggclipr_cod: this.usuario.Ggclipr_cod
                                            , p_usrnom_cod: this.usuario.Usrnom_cod
                                            , p_proceso: out var LL_resultado
                                            );
            // Codes 0, 1 and 2 give Correcto, NoEncontrado and SinPermisos whatever p_permite is.
            // Only code 3 depends on it: Correcto for Permite.Cualquiera and NoEncontrado for
            // Permite.No, so Permite.No with 3 returns NoEncontrado. Any other code, or any other
            // Permite value, reaches the discard arm and throws NotSupportedException.
            var LL_retorno = ((p_permite, LL_resultado) switch
                                                  {
                                                    ( IRepositorioDeAlbaranesVenta.Permite.Cualquiera, 0) => IRepositorioDeAlbaranesVenta.VerificacionAlbaran.Correcto,
                                                    ( IRepositorioDeAlbaranesVenta.Permite.Cualquiera, 1) => IRepositorioDeAlbaranesVenta.VerificacionAlbaran.NoEncontrado,
                                                    ( IRepositorioDeAlbaranesVenta.Permite.Cualquiera, 2) => IRepositorioDeAlbaranesVenta.VerificacionAlbaran.SinPermisos,
                                                    ( IRepositorioDeAlbaranesVenta.Permite.Cualquiera, 3) => IRepositorioDeAlbaranesVenta.VerificacionAlbaran.Correcto,
                                                        
                                                    ( IRepositorioDeAlbaranesVenta.Permite.No, 0) => IRepositorioDeAlbaranesVenta.VerificacionAlbaran.Correcto,
                                                    ( IRepositorioDeAlbaranesVenta.Permite.No, 1) => IRepositorioDeAlbaranesVenta.VerificacionAlbaran.NoEncontrado,
                                                    ( IRepositorioDeAlbaranesVenta.Permite.No, 2) => IRepositorioDeAlbaranesVenta.VerificacionAlbaran.SinPermisos,
                                                    ( IRepositorioDeAlbaranesVenta.Permite.No, 3) => IRepositorioDeAlbaranesVenta.VerificacionAlbaran.NoEncontrado,
                                                    _ => throw new NotSupportedException(),
                                                  }
            );

            return LL_retorno;
        }
        /// <summary>
        /// Checks the note first and checks the line with VERIF_LINEA_DOCUM only if the note is
        /// Correcto. The line check therefore never runs for a note that is not found or not
        /// permitted.
        /// </summary>
        public IRepositorioDeAlbaranesVenta.VerificacionAlbaran VerificaLinea( string p_empgrupo_cod
                                                                             , string p_emp_cod
                                                                             , string p_ggalbtip_cod
                                                                             , int p_n_albaran
                                                                             , int p_n_linea
                                                                             , IRepositorioDeAlbaranesVenta.Permite p_permite
                                                                             )
        {
            // The same p_permite is used for both checks, so Permite.No with header code 3 already
            // stops here as NoEncontrado.
            var LL_resultado = VerificaAlbaran( p_empgrupo_cod: p_empgrupo_cod
                                              , p_emp_cod: p_emp_cod
                                              , p_ggalbtip_cod: p_ggalbtip_cod
                                              , p_n_albaran: p_n_albaran
                                              , p_permite: p_permite
                                              );
            // Returns NoEncontrado or SinPermisos from the header check unchanged. A
            // NotSupportedException from the header check propagates before any line query is
            // made.
            if (LL_resultado != IRepositorioDeAlbaranesVenta.VerificacionAlbaran.Correcto)
            {
                return LL_resultado;
            }
            // Takes the same inputs as the header check plus p_n_lin, and again returns its
            // outcome only through the p_proceso out value.
            Cs_b2x_verif_pkg.VERIF_LINEA_DOCUM( Transaccion: this.Transaccion
                                              , p_empgrupo_cod: p_empgrupo_cod
                                              , p_emp_cod: p_emp_cod
                                              , p_gentip_cod: "V"
                                              , p_ggalbtip_cod: p_ggalbtip_cod
                                              , p_n_albaran: p_n_albaran
                                              , p_n_lin: p_n_linea
                                              , p_doctip_cod: "ALB"
                                              , p_ggclipr_cod: this.usuario.Ggclipr_cod
                                              , p_usrnom_cod: this.usuario.Usrnom_cod
                                              , p_proceso: out var LL_proceso
                                              );
            // Applies the same table as VerificaAlbaran to the line code. Code 3 is Correcto for
            // Permite.Cualquiera and NoEncontrado for Permite.No, and unknown codes throw
            // NotSupportedException.
            var LL_retorno = ((p_permite, LL_proceso) switch
                                              {
                                                ( IRepositorioDeAlbaranesVenta.Permite.Cualquiera, 0) => IRepositorioDeAlbaranesVenta.VerificacionAlbaran.Correcto,
                                                ( IRepositorioDeAlbaranesVenta.Permite.Cualquiera, 1) => IRepositorioDeAlbaranesVenta.VerificacionAlbaran.NoEncontrado,
                                                ( IRepositorioDeAlbaranesVenta.Permite.Cualquiera, 2) => IRepositorioDeAlbaranesVenta.VerificacionAlbaran.SinPermisos,
                                                ( IRepositorioDeAlbaranesVenta.Permite.Cualquiera, 3) => IRepositorioDeAlbaranesVenta.VerificacionAlbaran.Correcto,
                                                    
                                                ( IRepositorioDeAlbaranesVenta.Permite.No, 0) => IRepositorioDeAlbaranesVenta.VerificacionAlbaran.Correcto,
                                                ( IRepositorioDeAlbaranesVenta.Permite.No, 1) => IRepositorioDeAlbaranesVenta.VerificacionAlbaran.NoEncontrado,
                                                ( IRepositorioDeAlbaranesVenta.Permite.No, 2) => IRepositorioDeAlbaranesVenta.VerificacionAlbaran.SinPermisos,
                                                ( IRepositorioDeAlbaranesVenta.Permite.No, 3) => IRepositorioDeAlbaranesVenta.VerificacionAlbaran.NoEncontrado,
                                                _ => throw new NotSupportedException(),
                                              }
            );

            return LL_retorno;
        }
        /// <summary>
        /// Returns the DAME_REC_PIE rows of one note. Apart from the package function, the body
        /// matches DameListaDescuentos, including the DesRec record with its GGDTOTIP_COD and
        /// GGDTOTIP_DES fields.
        /// </summary>
        public IEnumerable<IRepositorioDeAlbaranesVenta.DesRec> DameListaRecargos( string p_empgrupo_cod
                                                                                 , string p_emp_cod
                                                                                 , string p_ggalbtip_cod
                                                                                 , int p_n_albaran
                                                                                 , Condicion p_filtros
                                                                                 , Ordenacion p_orden
                                                                                 , int? p_pagina
                                                                                 , int? p_elementos
                                                                                 )
        {
            var LL_opciones = Dalrazo.Filtros.LlamadasDalrazo.OpcionesListado( p_filtros: p_filtros
                                                                         , p_orden: p_orden
                                                                         , p_pagina: p_pagina
                                                                         , p_elementos: p_elementos
                                                                         );
            // Takes the same arguments as the DAME_DTOS_PIE call in DameListaDescuentos.
            var LL_listado = Dalrazo.Bd.Cs_b2x_pkg.DAME_REC_PIE( Transaccion: this.Transaccion
                                                             , p_empgrupo_cod: p_empgrupo_cod
                                                             , p_emp_cod: p_emp_cod
                                                             , p_gentip_cod: "V"
                                                             , p_doctip_cod: "ALB"
                                                             , p_ggalbtip_cod: p_ggalbtip_cod
                                                             , p_n_albaran: p_n_albaran
                                                             , p_idiom: this.idioma.CultureInfo.Name
                                                             , p_opciones: LL_opciones
                                                             );
            // BASE, PJ_DTO and IMPORTE are forced with .Value here too, so a null in any of them
            // throws InvalidOperationException once the caller enumerates.
            var LL_listadoConvertido = LL_listado.Select( static d => new IRepositorioDeAlbaranesVenta.DesRec( GGDTOTIP_COD: d.GGDTOTIP_COD
                                                                                                             , GGDTOTIP_DES: d.GGDTOTIP_DES
                                                                                                             , BASEIMP: d.BASE!.Value
                                                                                                             , PJ_DTO: d.PJ_DTO!.Value
                                                                                                             , IMPORTE: d.IMPORTE!.Value
                                                                                                             , MONEDAS_COD: d.MONEDAS_COD
                                                                                                             , MONEDAS_DES: d.MONEDAS_DES
                                                                                                             , MONEDAS_ISO: d.MONEDAS_ISO
                                                                                                             )
                                                        );

            // A deferred projection, like the other detail lists.
            return LL_listadoConvertido;
        }

    }
}
