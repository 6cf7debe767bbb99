/*
 * Reads and writes customer data by calling database procedures imported statically from
 * Cs_b2x_pkg and Cs_b2x_verif_pkg. The data covers the customer record and its contacts,
 * addresses, observations, indicators, consumption and monthly sales. Every procedure call
 * receives the transaction held by the injected unit of work and the literal "V", and most also
 * receive the request culture name. Listings and single-row reads build an options string from
 * filter, sort and paging through LlamadasDalrazo, then map each returned row into a nested record
 * of IRepositorioDeClientes. Updates unpack a JSON Patch array field by field into argument
 * triples. Verification methods translate the numeric result of a procedure into
 * VerificacionCliente.
 */
using Dalrazo.Api.Abstracciones.B2B.Modelos;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Bd;
using static Dalrazo.Bd.Cs_b2x_pkg;
using static Dalrazo.Bd.Cs_b2x_verif_pkg;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Filtros;
using Dalrazo.Idiomas.Modelos;
using Dalrazo.Jsons.Modelos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios
{

    /// <summary>
    /// Registered against IRepositorioDeClientes with scoped lifetime, so one instance, with its
    /// unit of work, language and user, serves a whole dependency-injection scope.
    /// </summary>
    [Repositorio(typeof(IRepositorioDeClientes), Microsoft.Extensions.DependencyInjection.ServiceLifetime.Scoped)]
    public class RepositorioDeClientes : IRepositorioDeClientes
    {
        #region Atributos dependientes del constructor

        /// <summary>
        /// Source of the transaction passed to every procedure call in this class; the class never
        /// opens, commits or rolls it back itself.
        /// </summary>
        readonly Bd.Servicios.IUnidadDeTrabajo unidadDeTrabajo;
        /// <summary>
        /// Supplies CultureInfo.Name, the culture name that most procedures here receive as their
        /// language argument.
        /// </summary>
        readonly IdiomaDePeticion idioma;
        /// <summary>
        /// Supplies the agent code used when creating customers and reading consumption, and the
        /// user name, profile and Xxx_cod used by the verification procedures.
        /// </summary>
        readonly UsuarioDePeticion usuario;

        #endregion

        #region Atributos derivados

        /// <summary>
        /// Read through the unit of work on every use rather than cached, so each call picks up
        /// whatever transaction the unit of work holds at that moment.
        /// </summary>
        IDbTransaction Transaccion => unidadDeTrabajo.Transaccion;

        #endregion

        #region Constructor(es)

        /// <summary>
        /// Stores the three injected dependencies as given, with no null checks.
        /// </summary>
        public RepositorioDeClientes(Bd.Servicios.IUnidadDeTrabajo p_unidadDeTrabajo,
                                     IdiomaDePeticion p_idioma,
                                     UsuarioDePeticion p_usuario)
        {
            this.unidadDeTrabajo = p_unidadDeTrabajo;
            this.idioma = p_idioma;
            this.usuario = p_usuario;
        }
        #endregion

        #region Miembros

        #region Cliente

        /// <summary>
        /// Single-customer read built on DameLista: filters by customer code and asks for page 1
        /// with one element. p_ggclipr_cod is an int, so it goes into the filter text without
        /// escaping, e.g. 42 gives (ggclipr_cod:'42').
        /// </summary>
        public IRepositorioDeClientes.Cliente DameCliente(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod,
                                  string p_user, string p_tip_user, int? p_xxxx_cod)
        {
            Condicion filtros = Condicion.Crea($"(ggclipr_cod:'{p_ggclipr_cod}')");

            // SingleOrDefault returns null for an empty page and would throw
            // InvalidOperationException if more than one element came back.
            IRepositorioDeClientes.Cliente? cliente = DameLista(p_empgrupo_cod, p_emp_cod, p_user, p_tip_user, p_xxxx_cod,
                                         p_condicion: filtros, p_ordenacion: null, p_pagina: 1, p_elementos: 1)
                                .Elementos
                                .SingleOrDefault();

            // An empty result becomes NoExisteException, so callers of this method never receive
            // null.
            if (cliente == null)
                throw new NoExisteException();

            return cliente;
        }

        /// <summary>
        /// Builds the options string, runs the list procedure with the agent filter p_xxxx_cod,
        /// maps each row with MapeaCliente, and passes the same page and size to
        /// DameListadoPaginado on the mapped rows.
        /// </summary>
        public ListadoPaginado<IRepositorioDeClientes.Cliente> DameLista(string p_empgrupo_cod, string p_emp_cod,
                                                  string p_user, string p_tip_user, int? p_xxxx_cod,
                                                  Condicion p_condicion, Ordenacion? p_ordenacion,
                                                  int? p_pagina, int? p_elementos)
        {
            // OpcionesCarga is used here and in DameListaConsumo, the two listings that return a
            // ListadoPaginado; the other listings use OpcionesListado.
            string opciones = LlamadasDalrazo.OpcionesCarga(p_condicion, p_ordenacion, p_pagina, p_elementos);

            return DAME_LISTA_CLIENTES(Transaccion, p_empgrupo_cod, p_emp_cod, "V", p_user, p_tip_user, p_xxxx_cod, opciones)
                        .Select(MapeaCliente)
                        .DameListadoPaginado(p_pagina, p_elementos);
        }

        /// <summary>
        /// Flattens one procedure row into a Cliente, nesting DESCRIP, the FPAGO columns, the four
        /// DIAPAG columns and FIN_MES_SN into a Rsoccondi that goes in as the last argument.
        /// </summary>
        static IRepositorioDeClientes.Cliente MapeaCliente(IDAME_LISTA_CLIENTES p_registro)
        {
            var rsoccondi = new IRepositorioDeClientes.Rsoccondi(
                p_registro.DESCRIP,
                p_registro.FPAGO_COD,
                p_registro.FPAGO_DES,
                p_registro.DIAPAG1,
                p_registro.DIAPAG2,
                p_registro.DIAPAG3,
                p_registro.DIAPAG4,
                p_registro.FIN_MES_SN);

            // GGCLIPR_COD is read with .Value, so a row with a null customer code throws
            // InvalidOperationException. Every other column is passed through as it is and by
            // position, so this order must match the Cliente constructor.
            return new IRepositorioDeClientes.Cliente(
                p_registro.GGCLIPR_COD!.Value,
                p_registro.GGCLIPR_NOM,
                p_registro.RSOCIAL_COD,
                p_registro.RSOCIAL_NOM,
                p_registro.NOMBRE_REGISTRO,
                p_registro.GGESTADO_COD,
                p_registro.GGESTADO_DES,
                p_registro.WEB,
                p_registro.F_ULT_OPE,
                p_registro.GGMENVIO_COD,
                p_registro.GGMENVIO_DES,
                p_registro.GVAGENTE_COD,
                p_registro.GVAGENTE_NOM,
                p_registro.GGCLIPR_FAC,
                p_registro.GGCLIPR_FAC_NOM,
                p_registro.MONEDAS_COD,
                p_registro.MONEDAS_DES,
                p_registro.MONEDAS_TARIF_COD,
                p_registro.MONEDAS_TARIF_DES,
                p_registro.MONEDAS_TARIF_ISO,
                p_registro.IDIOMAS_COD,
                p_registro.IDIOMAS_DES,
                p_registro.CENTRAL_COD,
                p_registro.CENTRAL_DES,
                p_registro.EMP_MASTER,
                p_registro.EMP_MASTER_DES,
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
                p_registro.E_MAIL,
                p_registro.TELEFAX,
                p_registro.RSOCCONDI_DEF,
                rsoccondi);
        }

        /// <summary>
        /// Creates the customer through CREA_CLIENTE. The call adds the current user's agent code
        /// and the request culture name, and the method returns the code the procedure writes to
        /// its output parameter.
        /// </summary>
        public int Crea(string p_empgrupo_cod, string p_emp_cod, string p_ggclipr_nom, string p_rsocial_cod, string p_rsocial_nom,
                        string p_web, string p_monedas_cod, string p_idiomas_cod)
        {
            CREA_CLIENTE(Transaccion, p_empgrupo_cod, p_emp_cod, "V", p_ggclipr_nom,
                           p_rsocial_cod, p_rsocial_nom, p_web, p_monedas_cod, p_idiomas_cod,
                           usuario.Gvagente_cod, idioma.CultureInfo.Name, out int? ggclipr_cod);

            // If the procedure leaves the output null, .Value throws InvalidOperationException
            // instead of returning a code.
            return ggclipr_cod!.Value;
        }

        /// <summary>
        /// Turns a JSON Patch array into the argument list of MODIFICA_CLIENTE. JsonPatch.Extrae
        /// pulls each field by its path, and the field is passed as three arguments: Item3, Item2,
        /// then "S" when Item1 is true and "N" otherwise. Every triple is sent on each call,
        /// including those for paths absent from the patch, so the procedure receives all fields
        /// every time.
        /// </summary>
        public void Actualiza(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, JsonPatchOperacion[] p_valores)
        {
            var ggclipr_nom = JsonPatch.Extrae<string>(p_valores, "/ggclipr_nom");
            var web = JsonPatch.Extrae<string>(p_valores, "/web");
            var monedas_cod = JsonPatch.Extrae<string>(p_valores, "/monedas_cod");
            var idiomas_cod = JsonPatch.Extrae<string>(p_valores, "/idiomas_cod");

            var dir = JsonPatch.Extrae<string>(p_valores, "/dir");
            var poblac_cod = JsonPatch.Extrae<string>(p_valores, "/poblac_cod");
            var poblac_nom = JsonPatch.Extrae<string>(p_valores, "/poblac_nom");
            var cod_postal = JsonPatch.Extrae<string>(p_valores, "/cod_postal");
            var provi_cod = JsonPatch.Extrae<string>(p_valores, "/provi_cod");
            var paises_cod = JsonPatch.Extrae<string>(p_valores, "/paises_cod");
            var telefonos = JsonPatch.Extrae<string>(p_valores, "/telefonos");
            var email = JsonPatch.Extrae<string>(p_valores, "/email");
            var rsoccondi_def = JsonPatch.Extrae<string>(p_valores, "/rsoccondi_def");

            // The condition fields use nested paths under /rsoccondi, and the four day fields are
            // extracted as int? rather than string.
            var rsoccondi_descrip = JsonPatch.Extrae<string>(p_valores, "/rsoccondi/descrip");
            var rsoccondi_fpago_cod = JsonPatch.Extrae<string>(p_valores, "/rsoccondi/fpago_cod");
            var rsoccondi_diapag1 = JsonPatch.Extrae<int?>(p_valores, "/rsoccondi/diapag1");
            var rsoccondi_diapag2 = JsonPatch.Extrae<int?>(p_valores, "/rsoccondi/diapag2");
            var rsoccondi_diapag3 = JsonPatch.Extrae<int?>(p_valores, "/rsoccondi/diapag3");
            var rsoccondi_diapag4 = JsonPatch.Extrae<int?>(p_valores, "/rsoccondi/diapag4");
            var rsoccondi_fin_mes_sn = JsonPatch.Extrae<string>(p_valores, "/rsoccondi/fin_mes_sn");

            // Argument order is the contract with the procedure. A fixed prefix of transaction,
            // group, company, "V", customer code and culture name comes first, followed by the
            // triples in the order of the Extrae calls above. Moving or dropping one triple shifts
            // every later argument.
            MODIFICA_CLIENTE(Transaccion, p_empgrupo_cod, p_emp_cod, "V", p_ggclipr_cod, idioma.CultureInfo.Name, ggclipr_nom.Item3, ggclipr_nom.Item2, ggclipr_nom.Item1 ? "S" : "N",
                                          web.Item3, web.Item2, web.Item1 ? "S" : "N",
                                          monedas_cod.Item3, monedas_cod.Item2, monedas_cod.Item1 ? "S" : "N",
                                          idiomas_cod.Item3, idiomas_cod.Item2, idiomas_cod.Item1 ? "S" : "N",
                                          dir.Item3, dir.Item2, dir.Item1 ? "S" : "N",
                                          poblac_cod.Item3, poblac_cod.Item2, poblac_cod.Item1 ? "S" : "N",
                                          poblac_nom.Item3, poblac_nom.Item2, poblac_nom.Item1 ? "S" : "N",
                                          cod_postal.Item3, cod_postal.Item2, cod_postal.Item1 ? "S" : "N",
                                          provi_cod.Item3, provi_cod.Item2, provi_cod.Item1 ? "S" : "N",
                                          paises_cod.Item3, paises_cod.Item2, paises_cod.Item1 ? "S" : "N",
                                          telefonos.Item3, telefonos.Item2, telefonos.Item1 ? "S" : "N",
                                          email.Item3, email.Item2, email.Item1 ? "S" : "N",
                                          rsoccondi_def.Item3, rsoccondi_def.Item2, rsoccondi_def.Item1 ? "S" : "N",
                                          rsoccondi_descrip.Item3, rsoccondi_descrip.Item2, rsoccondi_descrip.Item1 ? "S" : "N",
                                          rsoccondi_fpago_cod.Item3, rsoccondi_fpago_cod.Item2, rsoccondi_fpago_cod.Item1 ? "S" : "N",
                                          rsoccondi_diapag1.Item3, rsoccondi_diapag1.Item2, rsoccondi_diapag1.Item1 ? "S" : "N",
                                          rsoccondi_diapag2.Item3, rsoccondi_diapag2.Item2, rsoccondi_diapag2.Item1 ? "S" : "N",
                                          rsoccondi_diapag3.Item3, rsoccondi_diapag3.Item2, rsoccondi_diapag3.Item1 ? "S" : "N",
                                          rsoccondi_diapag4.Item3, rsoccondi_diapag4.Item2, rsoccondi_diapag4.Item1 ? "S" : "N",
                                          rsoccondi_fin_mes_sn.Item3, rsoccondi_fin_mes_sn.Item2, rsoccondi_fin_mes_sn.Item1 ? "S" : "N");
        }

        public void Borra(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region Contacto

        /// <summary>
        /// Looks up one contact by type and name through a filter with both values escaped, page 1,
        /// one element. The Contacto takes type and name from the arguments and only phone and
        /// e-mail from the row. With no matching row, SingleOrDefault yields null rather than
        /// throwing as DameCliente does.
        /// </summary>
        public IRepositorioDeClientes.Contacto DameContacto(string p_empgrupo_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre)
        {
            string opciones = LlamadasDalrazo.OpcionesListado(Condicion.Crea($"(contactip_cod:'{Condicion.Escapa(p_contactip_cod)}',nombre:'{Condicion.Escapa(p_nombre)}')"), null, 1, 1);

            // The null and "CLI" arguments are identical in every contact and address listing call
            // in this class.
            return DAME_LISTA_CONTACTOS(Transaccion, p_empgrupo_cod, "V", p_ggclipr_cod, null, "CLI", idioma.CultureInfo.Name, opciones)
                        .Select(p_registro => new IRepositorioDeClientes.Contacto(
                                                                p_contactip_cod,
                                                                p_nombre,
                                                                p_registro.TELEFONO,
                                                                p_registro.EMAIL))
                        .SingleOrDefault();
        }

        /// <summary>
        /// Forwards the contact fields to CREAR_CONTACTO unchanged, with "V" after the group and
        /// the request culture name last.
        /// </summary>
        public void CreaContacto(string p_empgrupo_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre, string p_telefono, string p_email)
        {
            CREAR_CONTACTO(Transaccion, p_empgrupo_cod, "V", p_ggclipr_cod, p_contactip_cod, p_nombre, p_telefono, p_email, idioma.CultureInfo.Name);
        }

        /// <summary>
        /// Uses the same patch-to-triple scheme as Actualiza, with type and name as the key of the
        /// contact being changed.
        /// </summary>
        public void ActualizaContacto(string p_empgrupo_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre, JsonPatchOperacion[] p_valores)
        {
            var nombre = JsonPatch.Extrae<string>(p_valores, "/nombre");
            var telefono = JsonPatch.Extrae<string>(p_valores, "/telefono");
            var email = JsonPatch.Extrae<string>(p_valores, "/email");

            // In the name triple the second slot is p_nombre, the name that identifies the
            // contact, while the phone and e-mail triples use Item2. The culture name sits before
            // the contact type here.
            MODIFICAR_CONTACTO(Transaccion, p_empgrupo_cod, "V", p_ggclipr_cod, idioma.CultureInfo.Name, p_contactip_cod, nombre.Item3, p_nombre, nombre.Item1 ? "S" : "N",
                                                                                           telefono.Item3, telefono.Item2, telefono.Item1 ? "S" : "N",
                                                                                           email.Item3, email.Item2, email.Item1 ? "S" : "N");
        }

        /// <summary>
        /// Deletes by customer, type and name without reading first, so what happens for a missing
        /// contact is decided by BORRAR_CONTACTO.
        /// </summary>
        public void BorraContacto(string p_empgrupo_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre)
        {
            BORRAR_CONTACTO(Transaccion, p_empgrupo_cod, "V", p_ggclipr_cod, p_contactip_cod, p_nombre, idioma.CultureInfo.Name);
        }
        #endregion

        #region Direccion
        /// <summary>
        /// Reads one address by escaped type with the page-1, one-element pattern and maps all
        /// fourteen columns; no match gives null.
        /// </summary>
        public IRepositorioDeClientes.Direccion DameDireccion(string p_empgrupo_cod, int p_ggclipr_cod, string p_tipo)
        {
            string opciones = LlamadasDalrazo.OpcionesListado(Condicion.Crea($"(tipo:'{Condicion.Escapa(p_tipo)}')"), null, 1, 1);

            return DAME_LISTA_DIRECCIONES(Transaccion, p_empgrupo_cod, "V", p_ggclipr_cod, null, "CLI", idioma.CultureInfo.Name, opciones)
                        .Select(p_registro => new IRepositorioDeClientes.Direccion(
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
                        .SingleOrDefault();
        }

        /// <summary>
        /// Applies the patch-to-triple conversion to the address identified by p_tipo, sending ten
        /// triples in the order of the Extrae calls.
        /// </summary>
        public void ActualizaDireccion(string p_empgrupo_cod, int p_ggclipr_cod, string p_tipo, JsonPatchOperacion[] p_valores)
        {
            var rsocdir_cod = JsonPatch.Extrae<string>(p_valores, "/rsocdir_cod");
            var dir = JsonPatch.Extrae<string>(p_valores, "/dir");
            var cod_postal = JsonPatch.Extrae<string>(p_valores, "/cod_postal");
            var poblac_cod = JsonPatch.Extrae<string>(p_valores, "/poblac_cod");
            var poblac_nom = JsonPatch.Extrae<string>(p_valores, "/poblac_nom");
            var provi_cod = JsonPatch.Extrae<string>(p_valores, "/provi_cod");
            var paises_cod = JsonPatch.Extrae<string>(p_valores, "/paises_cod");
            var telefono = JsonPatch.Extrae<string>(p_valores, "/telefono");
            var email = JsonPatch.Extrae<string>(p_valores, "/email");
            var telefax = JsonPatch.Extrae<string>(p_valores, "/telefax");

            MODIFICAR_DIRECCION(Transaccion, p_empgrupo_cod, "V", p_ggclipr_cod, idioma.CultureInfo.Name, p_tipo, rsocdir_cod.Item3, rsocdir_cod.Item2, rsocdir_cod.Item1 ? "S" : "N",
                                                                                                        dir.Item3, dir.Item2, dir.Item1 ? "S" : "N",
                                                                                                        cod_postal.Item3, cod_postal.Item2, cod_postal.Item1 ? "S" : "N",
                                                                                                        poblac_cod.Item3, poblac_cod.Item2, poblac_cod.Item1 ? "S" : "N",
                                                                                                        poblac_nom.Item3, poblac_nom.Item2, poblac_nom.Item1 ? "S" : "N",
                                                                                                        provi_cod.Item3, provi_cod.Item2, provi_cod.Item1 ? "S" : "N",
                                                                                                        paises_cod.Item3, paises_cod.Item2, paises_cod.Item1 ? "S" : "N",
                                                                                                        telefono.Item3, telefono.Item2, telefono.Item1 ? "S" : "N",
                                                                                                        email.Item3, email.Item2, email.Item1 ? "S" : "N",
                                                                                                        telefax.Item3, telefax.Item2, telefax.Item1 ? "S" : "N");
        }

        /// <summary>
        /// This listing takes page and size only through the options string and returns a plain
        /// array rather than a ListadoPaginado. ToArray runs the procedure and the mapping at once,
        /// so callers enumerate rows that were already read.
        /// </summary>
        public IEnumerable<IRepositorioDeClientes.Direccion> DameListaDireccion(string p_empgrupo_cod, int p_ggclipr_cod, Condicion p_condicion,
                                                                                Ordenacion? p_orden, int? p_pagina, int? p_elementos)
        {
            string opciones = LlamadasDalrazo.OpcionesListado(p_condicion, p_orden, p_pagina, p_elementos);

            return DAME_LISTA_DIRECCIONES(Transaccion, p_empgrupo_cod, "V", p_ggclipr_cod, null, "CLI", idioma.CultureInfo.Name, opciones)
                        .Select(p_registro => new IRepositorioDeClientes.Direccion(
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

        /// <summary>
        /// Works like the address listing, with an options string from filters, sort and paging,
        /// and here type and name come from each row instead of from arguments.
        /// </summary>
        public IEnumerable<IRepositorioDeClientes.Contacto> DameListaContactos(string p_empgrupo_cod, int p_ggclipr_cod, Condicion p_filtros,
                                                                               Ordenacion? p_orden, int? p_pagina, int? p_elementos)
        {
            string opciones = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);

            return DAME_LISTA_CONTACTOS(Transaccion, p_empgrupo_cod, "V", p_ggclipr_cod, null, "CLI", idioma.CultureInfo.Name, opciones)
                        .Select(p_registro => new IRepositorioDeClientes.Contacto(
                                                p_registro.CONTACTIP_COD,
                                                p_registro.NOMBRE,
                                                p_registro.TELEFONO,
                                                p_registro.EMAIL))
                        .ToArray();
        }

        /// <summary>
        /// Lists the observations of one customer in one company; each row becomes an Observacion
        /// of type code, description and comment, materialized with ToArray.
        /// </summary>
        public IEnumerable<IRepositorioDeClientes.Observacion> DameListaObservaciones(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, Condicion p_filtros,
                                               Ordenacion? p_orden, int? p_pagina, int? p_elementos)
        {
            string opciones = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);

            return DAME_OBSCLIENTE(Transaccion, p_empgrupo_cod, p_emp_cod, "V", p_ggclipr_cod, idioma.CultureInfo.Name, opciones)
                    .Select(p_registro => new IRepositorioDeClientes.Observacion(
                                            p_registro.GGOBSTIP_COD,
                                            p_registro.DESCRIP,
                                            p_registro.COMENTARIO))
                    .ToArray();
        }

        /// <summary>
        /// Only the /comentario path is extracted, so the procedure receives a single triple for
        /// the given observation type.
        /// </summary>
        public void ActualizaObservacion(string p_empgrupo_cod, int p_ggclipr_cod, string p_ggobstip_cod, JsonPatchOperacion[] p_valores)
        {
            var comentario = JsonPatch.Extrae<string>(p_valores, "/comentario");

            MODIFICAR_OBSCLI(Transaccion, p_empgrupo_cod, "V", p_ggclipr_cod, idioma.CultureInfo.Name, p_ggobstip_cod,
                             comentario.Item3, comentario.Item2, comentario.Item1 ? "S" : "N");
        }

        #endregion

        #region Indicador

        /// <summary>
        /// Reads a single observation by escaped type code, page 1 with one element, and returns
        /// null when the customer has none of that type.
        /// </summary>
        public IRepositorioDeClientes.Observacion DameObservacion(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, string p_ggobstip_cod)
        {
            string opciones = LlamadasDalrazo.OpcionesListado(Condicion.Crea($"(ggobstip_cod:'{Condicion.Escapa(p_ggobstip_cod)}')"), null, 1, 1);

            return DAME_OBSCLIENTE(Transaccion, p_empgrupo_cod, p_emp_cod, "V", p_ggclipr_cod, idioma.CultureInfo.Name, opciones)
                        .Select(p_registro => new IRepositorioDeClientes.Observacion(
                                                p_registro.GGOBSTIP_COD,
                                                p_registro.DESCRIP,
                                                p_registro.COMENTARIO))
                        .SingleOrDefault();
        }

        /// <summary>
        /// Returns the VALOR column of the indicator row as an untyped object, or null when the
        /// procedure returns no row; more than one row makes SingleOrDefault throw.
        /// </summary>
        public object? DameIndicador(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, string p_indicador)
        {
            return DAME_INDICADOR(Transaccion, p_empgrupo_cod, p_emp_cod, "V", p_ggclipr_cod, idioma.CultureInfo.Name, p_indicador)
                        .Select(p_registro => p_registro.VALOR)
                        .SingleOrDefault();
        }

        #endregion

        #region Direccion
        /// <summary>
        /// The call orders its arguments differently from the parameter list: the culture name
        /// comes before "V", and p_cod_postal follows p_poblac_nom. A new argument has to follow
        /// the procedure's order, not this signature's.
        /// </summary>
        public void CreaDireccion(string p_empgrupo_cod, int p_ggclipr_cod, string p_tipo, string p_rsocdir_nom, string p_dir, string p_cod_postal,
                        string p_poblac_cod, string p_poblac_nom, string p_provi_cod, string p_paises_cod, string p_telefono, string p_email, string p_telefax)
        {
            CREA_DIRCLI(Transaccion, p_empgrupo_cod, idioma.CultureInfo.Name, "V", p_ggclipr_cod, p_tipo, p_rsocdir_nom, p_dir,
                          p_poblac_cod, p_poblac_nom, p_cod_postal, p_provi_cod, p_paises_cod, p_telefono, p_email, p_telefax);
        }

        /// <summary>
        /// Removes the address of type p_tipo, with the same culture-before-"V" order as
        /// CreaDireccion.
        /// </summary>
        public void BorraDireccion(string p_empgrupo_cod, int p_ggclipr_cod, string p_tipo)
        {
            BORRAR_DIRCLI(Transaccion, p_empgrupo_cod, idioma.CultureInfo.Name, "V", p_ggclipr_cod, p_tipo);
        }
        #endregion

        #region Verificacion
        /// <summary>
        /// Maps the numeric result of VERIF_CLIENTE: 0 gives Correcto, 1 gives NoExiste and 2 gives
        /// NoVisible_cliMaster. The check runs for the requesting user's name.
        /// </summary>
        public IRepositorioDeClientes.VerificacionCliente VerificaCliente(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod)
        {
            VERIF_CLIENTE(Transaccion, p_empgrupo_cod, "V", p_ggclipr_cod, usuario.Usrnom_cod, out decimal? validacion);

            // validacion is decimal?, and the constant patterns match only non-null values equal
            // to them. A null result or any other number, such as 3, therefore reaches the discard
            // arm and throws NotSupportedException.
            return validacion switch
            {
                0 => IRepositorioDeClientes.VerificacionCliente.Correcto,
                1 => IRepositorioDeClientes.VerificacionCliente.NoExiste,
                2 => IRepositorioDeClientes.VerificacionCliente.NoVisible_cliMaster,
                _ => throw new NotSupportedException()
            };
        }

        /// <summary>
        /// Uses the same three-way mapping as VerificaCliente, but the procedure also receives the
        /// user's profile and Xxx_cod.
        /// </summary>
        public IRepositorioDeClientes.VerificacionCliente VerificaClienteCompleto(string p_empgrupo_cod, int p_ggclipr_cod)
        {
            VERIF_CLIENTE_VALI(Transaccion, p_empgrupo_cod, "V", p_ggclipr_cod, usuario.Usrnom_cod, usuario.Perfil, usuario.Xxx_cod,
                out decimal? validacion);

            return validacion switch
            {
                0 => IRepositorioDeClientes.VerificacionCliente.Correcto,
                1 => IRepositorioDeClientes.VerificacionCliente.NoExiste,
                2 => IRepositorioDeClientes.VerificacionCliente.NoVisible_cliMaster,
                _ => throw new NotSupportedException()
            };
        }

        /// <summary>
        /// Maps only 0 and 1 here; a result of 2, which the other customer checks accept, throws
        /// NotSupportedException, as does null.
        /// </summary>
        public IRepositorioDeClientes.VerificacionCliente VerificaClienteDoc(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, string p_tipo)
        {
            VERIF_CLI_DOCUM(Transaccion, p_empgrupo_cod, "V", p_ggclipr_cod, p_tipo, out decimal? validacion);

            return validacion switch
            {
                0 => IRepositorioDeClientes.VerificacionCliente.Correcto,
                1 => IRepositorioDeClientes.VerificacionCliente.NoExiste,
                _ => throw new NotSupportedException()
            };
        }

        #endregion

        #region Consumo
        /// <summary>
        /// Paged consumption read for one customer between two optional dates, for the current
        /// user's agent code and the given image format, culture and today's date.
        /// </summary>
        public ListadoPaginado<IRepositorioDeClientes.Consumo> DameListaConsumo(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod,
            DateTime? p_f_consumo_des, DateTime? p_f_consumo_has, string p_formatoImagen, Condicion p_filtros, Ordenacion? p_orden, int? p_pagina, int? p_elementos)
        {
            // Fixed value sent as the mes_mov argument; nothing in this method changes it.
            int mes_mov = 1;

            string opciones = LlamadasDalrazo.OpcionesCarga(p_filtros, p_orden, p_pagina, p_elementos);

            // DateTime.Now.Date sends today's local date at midnight. Record fields get names that
            // differ from their columns, e.g. CCO_CTA_COD holds GAART_COD and CANT holds
            // CANTIDAD_TOTAL. CANTIDAD_TOTAL, the four ULT_CONSUMO columns and MES_MOV are read
            // with .Value, so a null in any of them throws InvalidOperationException.
            return DAME_CONSUMOS(Transaccion, p_empgrupo_cod, p_emp_cod, "V", p_ggclipr_cod, usuario.Gvagente_cod, p_f_consumo_des, p_f_consumo_has, p_formatoImagen, idioma.CultureInfo.Name, DateTime.Now.Date, mes_mov, opciones)
                .Select(p => new IRepositorioDeClientes.Consumo(
                CCO_CTA_COD: p.GAART_COD,
                CCO_CTA_NOM: p.GAART_DES,
                CCO_CTA_NOM1: p.GAART_DES_DES,
                CANT: p.CANTIDAD_TOTAL!.Value,
                ULT_GGALBTIP_COD: p.GGALBTIP_COD_ULT_CONSUMO,
                ULT_ALBARAN: p.N_ALBARAN_ULT_CONSUMO!.Value,
                ULT_F_CONSUMO: p.F_ULT_CONSUMO!.Value,
                ULT_CANT: p.CANTIDAD_ULT_CONSUMO!.Value,
                ULT_PRECIO: p.PR_PRECIO_ULT_CONSUMO!.Value,
                DISPONIBLE: p.CANTIDADDISPONIBLE,
                DISPONIBLE_COD: p.DISPONIBILIDAD,
                DISPONIBLE_F: p.F_DISPONIBLE,
                IMG_B2X: p.IMAGEN,
                COLOR: p.COLOR,
                COLOR_RGB: p.COLORRGB,
                TALLA: p.TALLA,
                CLASIFPROD1: p.CLASIFPROD1,
                CLASIFPROD2: p.CLASIFPROD2,
                CLASIFPROD3: p.CLASIFPROD3,
                CLASIFPROD4: p.CLASIFPROD4,
                CLASIFPROD5: p.CLASIFPROD5,
                GGDIVISA_MONEDA_COD: p.MONEDAS_COD,
                GGDIVISA_MONEDA_DES: p.MONEDAS_DES,
                GGDIVISA_MONEDA_ISO: p.MONEDAS_ISO,
                MES_MOV: (int)p.MES_MOV!.Value))
                .DameListadoPaginado(p_pagina, p_elementos);
        }
        #endregion Consumo

        #region Ficha Consumo
        /// <summary>
        /// Reads a single consumption line for one article by calling DameListaConsumo with an
        /// escaped article-code filter, page 1 and one element. It returns null when the article
        /// has no consumption in the range instead of throwing.
        /// </summary>
        public IRepositorioDeClientes.Consumo DameFichaConsumo(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod,
            DateTime? p_f_consumo_des, DateTime? p_f_consumo_has, string p_formatoImagen, string p_gaart_cod)
        {
            Condicion filtros = Condicion.Crea($"(gaart_cod:'{Condicion.Escapa(p_gaart_cod)}')");

            return DameListaConsumo(p_empgrupo_cod, p_emp_cod, p_ggclipr_cod, p_f_consumo_des, p_f_consumo_has, p_formatoImagen,
                p_filtros: filtros, p_orden: null, p_pagina: 1, p_elementos: 1).Elementos.SingleOrDefault();
        }
        #endregion Ficha Consumo

        #region Contacto
        /// <summary>
        /// Maps 0 to Correcto and 2 to NoVisible_cliMaster. A result of 1 has no arm here, so it
        /// throws NotSupportedException like null or any other value.
        /// </summary>
        public IRepositorioDeClientes.VerificacionCliente VerificaContacto(string p_empgrupo_cod, int p_ggclipr_cod,
            string p_contactip_cod, string p_nombre)
        {
            VERIF_CONTAC_CLI(Transaccion, p_empgrupo_cod, "V", p_ggclipr_cod, p_contactip_cod, p_nombre, out decimal? validacion);
            return validacion switch
            {
                0 => IRepositorioDeClientes.VerificacionCliente.Correcto,
                2 => IRepositorioDeClientes.VerificacionCliente.NoVisible_cliMaster,
                _ => throw new NotSupportedException()
            };
        }
        #endregion Contacto

        #region Venta
        /// <summary>
        /// Fetches monthly rows for one article up to p_fecha. Each quantity is rounded with
        /// Math.Round's default to-even rule, so 2.5 becomes 2 and 3.5 becomes 4. MONEDA is always
        /// null here.
        /// </summary>
        public IRepositorioDeClientes.VentaMeses[] DameVentasMeses(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, string p_gaart_cod, DateTime p_fecha)
        {
            // Fixed count sent as the numex argument of DAME_CONSUMO_MESES.
            int numex = 24;

            return DAME_CONSUMO_MESES(Transaccion, p_empgrupo_cod, p_emp_cod, "V", p_ggclipr_cod, p_gaart_cod, p_fecha, numex)
                .Select(p => new IRepositorioDeClientes.VentaMeses(FECHA: p.FECHA!.Value,
                                                                   CANTIDAD: Math.Round(p.CANTIDAD!.Value),
                                                                   MONEDA: null)).ToArray();
        }
        public IRepositorioDeClientes.VentaArticulo DameVentaArticulo(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, string p_gaart_cod, DateTime p_fecha)

        {
            // Both numeric outputs are read with .Value, so a null from the procedure throws
            // InvalidOperationException; moneda is passed on as it arrives, null included.
            DAME_CONSUMO_ANUAL(Transaccion, p_empgrupo_cod, p_emp_cod, "V", p_ggclipr_cod, p_gaart_cod, p_fecha,
                out decimal? cantidadMesActual, out decimal? ventaHistorico, out string moneda);

            return new IRepositorioDeClientes.VentaArticulo(cantidadMesActual!.Value, ventaHistorico!.Value, moneda);
        }

        /// <summary>
        /// Returns the same monthly shape as DameVentasMeses, read from DAME_FACTURAS_CONS with the
        /// same count and to-even rounding. MONEDA is filled from each row's MONEDAS_ISO.
        /// </summary>
        public IRepositorioDeClientes.VentaMeses[] DameFacturacionMeses(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, DateTime p_fecha)
        {
            int numex = 24;

            return DAME_FACTURAS_CONS(Transaccion, p_empgrupo_cod, p_emp_cod, "V", p_ggclipr_cod, p_fecha, numex)
                .Select(p => new IRepositorioDeClientes.VentaMeses(FECHA: p.FECHA!.Value,
                                                                   CANTIDAD: Math.Round(p.CANTIDAD!.Value),
                                                                   MONEDA: p.MONEDAS_ISO)).ToArray();
        }

        #endregion Venta

        #endregion
    }
}
