/*
 * Reads sales invoices and their lines, footer discounts and surcharges from database routines,
 * reads a listing of Cobro rows, and asks a verification routine whether an invoice may be edited
 * or deleted. Every routine call receives the unit of work's current transaction and the literal
 * "V". The listing calls also receive the request culture name, and the top-level listings and the
 * verification receive the request user's codes. DameListaFacturas and DameListaVcto build their
 * options with OpcionesCarga and wrap the mapped rows, with the requested page and size, in a
 * ListadoPaginado. The per-invoice listings use OpcionesListado and return a plain sequence.
 * DameFichaFactura goes through DameListaFacturas and reads the single element of its page.
 */
using System.Data;

using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Api.Abstracciones.B2B.Modelos;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Idiomas.Modelos;
using Dalrazo.Modelos;

using static Dalrazo.Api.Abstracciones.B2B.Repositorios.IRepositorioDeFacturasVenta;
using static Dalrazo.Filtros.LlamadasDalrazo;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios;

/// <summary>
/// Implementación del repositorio de facturas de venta.
/// </summary>
/// <param name="p_unidadDeTrabajo">Unidad de trabajo.</param>
/// <param name="p_idioma">Idioma actual de la petición.</param>
/// <param name="p_usuario">Usuario actual de la petición.</param>
[Repositorio(typeof(IRepositorioDeFacturasVenta), ServiceLifetime.Scoped)]
public class RepositorioDeFacturasVenta(IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma, UsuarioDePeticion p_usuario) : IRepositorioDeFacturasVenta
{
    /// <summary>
    /// These hold the injected services for the instance's lifetime. Every call reads the culture
    /// name and the user codes from these same objects. The user codes feed the invoice listing,
    /// the Cobro listing and the verification.
    /// </summary>
    private readonly IUnidadDeTrabajo unidadDeTrabajo = p_unidadDeTrabajo;
    private readonly IdiomaDePeticion idioma = p_idioma;
    private readonly UsuarioDePeticion usuario = p_usuario;

    /// <summary>
    /// Read on each access, so every routine call uses whatever transaction the unit of work holds
    /// at that moment.
    /// </summary>
    private IDbTransaction Transaccion => unidadDeTrabajo.Transaccion;

    /// <summary>
    /// Obtiene la lista de facturas de venta.
    /// </summary>
    /// <param name="p_empgrupo_cod">Empresa grupo.</param>
    /// <param name="p_emp_cod">Empresa.</param>
    /// <param name="p_filtros">Filtros.</param>
    /// <param name="p_orden">Orden.</param>
    /// <param name="p_pagina">Página.</param>
    /// <param name="p_elementos">Elementos.</param>
    /// <returns>Lista paginada de facturas.</returns>
    public ListadoPaginado<Factura> DameListaFacturas(string p_empgrupo_cod,
                                                      string p_emp_cod,
                                                      Condicion p_filtros,
                                                      Ordenacion? p_orden,
                                                      int? p_pagina,
                                                      int? p_elementos)
    {
        // Uses OpcionesCarga, not the OpcionesListado used by the per-invoice methods and by the
        // purchase repository. The same page and size values go both into these options and to
        // DameListadoPaginado below. Any change to one side has to keep the other in step.
        var opcionesCarga = OpcionesCarga(p_filtros, p_orden, p_pagina, p_elementos);
        // Calls the same listing routine as the purchase repository, with "V" in place of "C". The
        // user codes come from the request user, not from the caller.
        var resultado = Dalrazo.Bd.Cs_b2x_pkg.DAME_LISTA_FACTURA(Transaccion,
                                                               p_empgrupo_cod,
                                                               p_emp_cod,
                                                               "V",
                                                               usuario.Ggclipr_cod,
                                                               usuario.Gvagente_cod,
                                                               usuario.Usrnom_cod,
                                                               idioma.CultureInfo.Name,
                                                               opcionesCarga
                                                               );

        // Maps each row by position into Factura, which here also takes GVAGENTE_COD and
        // GVAGENTE_NOM right after GGCLIPR_NOM. The mapped sequence is then passed with page and
        // size to DameListadoPaginado. Columns read through !.Value throw
        // InvalidOperationException on null whenever the mapping is enumerated. The nested
        // Direccion is built from the same row's address columns in constructor order.
        return UtilidadesFiltros.DameListadoPaginado(resultado.Select(p => new Factura(p.FACTUTIPO_COD,
                                                          p.FACTUTIPO_DES,
                                                          p.N_FACTURA!.Value,
                                                          p.GGCLIPR_COD!.Value,
                                                          p.GGCLIPR_NOM,
                                                          p.GVAGENTE_COD,
                                                          p.GVAGENTE_NOM,
                                                          p.S_FACTURA,
                                                          p.F_FACTURA!.Value,
                                                          p.RSOCIAL_COD,
                                                          p.RSOCIAL_NOM,
                                                          p.MONEDAS_COD,
                                                          p.MONEDAS_DES,
                                                          p.IMPORTE_LINEAS!.Value,
                                                          p.IMPORTE_DTO!.Value,
                                                          p.IMPORTE_IMPU!.Value,
                                                          p.IMPORTE_TOTAL!.Value,
                                                          p.IMPORTE_PDTE!.Value,
                                                          p.HIST_SN,
                                                          p.FPAGO_COD,
                                                          p.FPAGO_DES,
                                                          p.TEFECT_COD,
                                                          p.TEFECT_DES,
                                                          p.CONTABILIZADA,
                                                          p.F_PROX_VCTO,
                                                          p.IMPORTE_PROX_VCTO,
                                                          new Direccion(p.RSOCDIR_COD,
                                                                                 p.RSOCDIR_NOM,
                                                                                 p.DIR,
                                                                                 p.COD_POSTAL,
                                                                                 p.POBLAC_COD,
                                                                                 p.POBLAC_NOM,
                                                                                 p.PROVI_COD,
                                                                                 p.PROVI_NOM,
                                                                                 p.PAISES_COD,
                                                                                 p.PAISES_NOM,
                                                                                 p.TELEFONO,
                                                                                 p.EMAIL,
                                                                                 p.TELEFAX),
                                                                         p.IMPORTE_REC!.Value,
                                                                         p.MONEDAS_ISO)), p_pagina, p_elementos);
    }

    /// <summary>
    /// Obtiene los datos de una factura de venta.
    /// </summary>
    /// <param name="p_empgrupo_cod">Empresa grupo.</param>
    /// <param name="p_emp_cod">Empresa.</param>
    /// <param name="p_factutipo_cod">Tipo de factura.</param>
    /// <param name="p_n_factura">Número de factura.</param>
    /// <returns>Uns factura con sus datos.</returns>
    public Factura? DameFichaFactura(string p_empgrupo_cod,
                                     string p_emp_cod,
                                     string p_factutipo_cod,
                                     int p_n_factura)
    {
        // Builds the same filter text as the purchase lookup. The type code goes through
        // Condicion.Escapa inside the quotes and the number is formatted directly. For type FV and
        // number 3, with FV unchanged by Escapa, the text is (factutipo_cod:'FV',n_factura:'3').
        var filtros = Condicion.Crea($"(factutipo_cod:'{Condicion.Escapa(p_factutipo_cod)}',n_factura:'{p_n_factura}')");

        // Asks for page 1 of size 1 and reads Elementos from the paged result, since
        // DameListaFacturas here returns a ListadoPaginado rather than a sequence. SingleOrDefault
        // returns null when no invoice matches. It throws InvalidOperationException if Elementos
        // ever holds more than one invoice.
        return DameListaFacturas(p_empgrupo_cod, p_emp_cod, filtros, null, p_elementos: 1, p_pagina: 1).Elementos.SingleOrDefault();
    }

    /// <summary>
    /// Obtiene las líneas de una factura de venta.
    /// </summary>
    /// <param name="p_empgrupo_cod">Empresa grupo.</param>
    /// <param name="p_emp_cod">Empresa.</param>
    /// <param name="p_factutipo_cod">Tipo de factura.</param>
    /// <param name="p_n_factura">Número de factura.</param>
    /// <param name="p_filtros">Filtros.</param>
    /// <param name="p_orden">Orden.</param>
    /// <param name="p_pagina">Página.</param>
    /// <param name="p_elementos">Elementos.</param>
    /// <returns>Lista de líneas de la factura.</returns>
    public IEnumerable<Linea> DameLineasFacturas(string p_empgrupo_cod,
                                                 string p_emp_cod,
                                                 string p_factutipo_cod,
                                                 int p_n_factura,
                                                 Condicion p_filtros,
                                                 Ordenacion? p_orden,
                                                 int? p_pagina,
                                                 int? p_elementos)
    {
        // The per-invoice listings keep OpcionesListado and return an unpaged sequence, unlike
        // DameListaFacturas in this class.
        var opcionesListado = OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);
        // Runs the detail routine for the given type and number with "V". The routine call runs
        // now, while the mapping below runs only on enumeration.
        var resultado = Dalrazo.Bd.Cs_b2x_pkg.DAME_DETALLE_FACTURA(Transaccion,
                                                          p_empgrupo_cod,
                                                          p_emp_cod,
                                                          "V",
                                                          p_factutipo_cod,
                                                          p_n_factura,
                                                          idioma.CultureInfo.Name,
                                                          opcionesListado
                                                          );

        // Uses the same mapping as the purchase lines. N_LIN is text parsed with Int32.Parse, so
        // "12" gives 12, while null throws ArgumentNullException and non-numeric text throws
        // FormatException during enumeration. A null N_ALBARAN, C_UNI1, PR_PRECIO or IMPORTE
        // likewise throws InvalidOperationException when its row is reached.
        return resultado.Select(p => new Linea(p.GGALBTIP_COD,
                                                         p.N_ALBARAN!.Value,
                                                         Int32.Parse(p.N_LIN),
                                                         p.GAART_COD,
                                                         p.GAART_DES,
                                                         p.DESCRIP,
                                                         p.GAALMNOM_COD,
                                                         p.GAALMNOM_DES,
                                                         p.C_UNI1!.Value,
                                                         p.GAUNITIP_UNI1,
                                                         p.GAUNITIP_UNI1_DES,
                                                         p.PR_PRECIO!.Value,
                                                         p.PJ_DTOMED,
                                                         p.IMPORTE!.Value,
                                                         p.MONEDAS_COD,
                                                         p.MONEDAS_DES,
                                                         p.MONEDAS_ISO)
                        );
    }

    /// <summary>
    /// Obtiene una lista de descuentos para una factura de venta.
    /// </summary>
    /// <param name="p_empgrupo_cod">Empresa grupo.</param>
    /// <param name="p_emp_cod">Empresa.</param>
    /// <param name="p_factutipo_cod">Tipo de factura.</param>
    /// <param name="p_n_factura">Número de factura.</param>
    /// <param name="p_filtros">Filtros.</param>
    /// <param name="p_orden">Orden.</param>
    /// <param name="p_pagina">Página.</param>
    /// <param name="p_elementos">Elementos.</param>
    /// <returns>Lista de descuentos de la factura.</returns>
    public IEnumerable<DesRec> DameListaDescuentosFacturas(string p_empgrupo_cod,
                                                           string p_emp_cod,
                                                           string p_factutipo_cod,
                                                           int p_n_factura,
                                                           Condicion p_filtros,
                                                           Ordenacion? p_orden,
                                                           int? p_pagina,
                                                           int? p_elementos)
    {
        // Options are built as for the invoice lines.
        var opcionesListado = OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);
        // Footer discounts routine. It receives "V", "FAC", the invoice identity and a null
        // argument; DameListaRecargos passes the same values to the surcharges routine.
        var resultado = Dalrazo.Bd.Cs_b2x_pkg.DAME_DTOS_PIE(Transaccion,
                                                          p_empgrupo_cod,
                                                          p_emp_cod,
                                                          "V",
                                                          "FAC",
                                                          p_factutipo_cod,
                                                          p_n_factura,
                                                          null,
                                                          idioma.CultureInfo.Name,
                                                          opcionesListado
                                                          );

        // BASE, PJ_DTO and IMPORTE must be non-null in every row, otherwise enumeration throws.
        // The mapping matches DameListaRecargos, so both return the same DesRec shape.
        return resultado.Select(d => new IRepositorioDeFacturasVenta.DesRec(d.GGDTOTIP_COD,
                                                                             d.GGDTOTIP_DES,
                                                                             d.BASE!.Value,
                                                                             d.PJ_DTO!.Value,
                                                                             d.IMPORTE!.Value,
                                                                             d.MONEDAS_COD,
                                                                             d.MONEDAS_DES,
                                                                             d.MONEDAS_ISO)
                        );
    }

    /// <summary>
    /// Realiza un verificación de la factura indicando si se permite realizar o no una determinada operación sobre esta.
    /// </summary>
    /// <param name="p_empgrupo_cod">Empresa grupo.</param>
    /// <param name="p_emp_cod">Empresa.</param>
    /// <param name="p_factutipo_cod">Tipo de factura.</param>
    /// <param name="p_n_factura">Número de factura.</param>
    /// <param name="p_permite">Operación para la cual se verifica la factura.</param>
    /// <returns>Verificación de la factura.</returns>
    /// <exception cref="NotSupportedException">Si no se conoce el error o resultado obtenido en la verificación realizada.</exception>
    public VerificacionFactura VerificaFactura(string p_empgrupo_cod,
                                               string p_emp_cod,
                                               string p_factutipo_cod,
                                               int p_n_factura,
                                               Permite p_permite)
    {
        // Header verification with "V", the invoice identity, "FAC" and the request user's codes.
        // The integer result comes back through the out parameter.
        Dalrazo.Bd.Cs_b2x_verif_pkg.VERIF_CAB_DOCUM(Transaccion,
                                                   p_empgrupo_cod,
                                                   p_emp_cod,
                                                   "V",
                                                   p_factutipo_cod,
                                                   p_n_factura,
                                                   "FAC",
                                                   usuario.Ggclipr_cod,
                                                   usuario.Usrnom_cod,
                                                   out var resultado);

        // Uses the same table as the purchase verification. For codes 0, 1 and 2 both operations
        // get the same answer, but code 3 gives PERMITE_EDITAR_Y_BORRAR for EDITAR and
        // NO_PERMITE_EDITAR_Y_BORRAR_PROVISIONAL for BORRAR. For example, (BORRAR, 2) yields
        // NO_PERMITE_EDITAR_Y_BORRAR_DOCUMENTO. Unlisted codes or operations throw
        // NotSupportedException, so any further code returned by the routine reaches callers as
        // that exception until it is mapped here.
        return (p_permite, resultado) switch
        {
            (Permite.EDITAR, 0) => VerificacionFactura.PERMITE_EDITAR_Y_BORRAR,
            (Permite.EDITAR, 1) => VerificacionFactura.NO_PERMITE_EDITAR_Y_BORRAR_PROVISIONAL,
            (Permite.EDITAR, 2) => VerificacionFactura.NO_PERMITE_EDITAR_Y_BORRAR_DOCUMENTO,
            (Permite.EDITAR, 3) => VerificacionFactura.PERMITE_EDITAR_Y_BORRAR,
            (Permite.BORRAR, 0) => VerificacionFactura.PERMITE_EDITAR_Y_BORRAR,
            (Permite.BORRAR, 1) => VerificacionFactura.NO_PERMITE_EDITAR_Y_BORRAR_PROVISIONAL,
            (Permite.BORRAR, 2) => VerificacionFactura.NO_PERMITE_EDITAR_Y_BORRAR_DOCUMENTO,
            (Permite.BORRAR, 3) => VerificacionFactura.NO_PERMITE_EDITAR_Y_BORRAR_PROVISIONAL,
            _ => throw new NotSupportedException()
        };
    }

    /// <summary>
    /// Obtiene la lista de vencimientos de una venta.
    /// </summary>
    /// <param name="p_empgrupo_cod">Empresa grupo.</param>
    /// <param name="p_emp_cod">Empresa.</param>
    /// <param name="p_filtros">Filtros.</param>
    /// <param name="p_orden">Orden.</param>
    /// <param name="p_pagina">Página.</param>
    /// <param name="p_elementos">Elementos.</param>
    /// <returns>Lista paginada de vencimientos.</returns>
    public ListadoPaginado<Cobro> DameListaVcto(string p_empgrupo_cod,
                                                string p_emp_cod,
                                                Condicion p_filtros,
                                                Ordenacion? p_orden,
                                                int? p_pagina,
                                                int? p_elementos)
    {
        // Built with OpcionesCarga like the invoice listing. The same page and size are reused for
        // the paged wrapper below.
        var opcionesCarga = OpcionesCarga(p_filtros, p_orden, p_pagina, p_elementos);
        // Listing routine for the Cobro rows, called with the same "V", user codes and culture
        // name as the invoice listing.
        var resultado = Dalrazo.Bd.Cs_b2x_pkg.DAME_LISTA_VTOS(Transaccion,
                                                               p_empgrupo_cod,
                                                               p_emp_cod,
                                                               "V",
                                                               usuario.Ggclipr_cod,
                                                               usuario.Gvagente_cod,
                                                               usuario.Usrnom_cod,
                                                               idioma.CultureInfo.Name,
                                                               opcionesCarga
                                                               );

        // Maps each row by position into Cobro and pages the result with the request's page and
        // size. N_SEC, F_VCTO, I_MONEMP, N_FACTURA and F_FACTURA use !.Value and throw on null
        // when enumerated. GGCLIPR_COD is passed as is here, unlike the invoice mapping, which
        // requires it. No MONEDAS_ISO column is passed to Cobro.
        return UtilidadesFiltros.DameListadoPaginado(resultado.Select(p => new Cobro(p.N_SEC!.Value,
                                               p.F_VCTO!.Value,
                                               p.I_MONEMP!.Value,
                                               p.TEFECT_COD,
                                               p.TEFECT_DES,
                                               p.CFESTADO_COD,
                                               p.CFESTADO_DES,
                                               p.FACTUTIPO_COD,
                                               p.FACTUTIPO_DES,
                                               p.N_FACTURA!.Value,
                                               p.F_FACTURA!.Value,
                                               p.S_FACTURA,
                                               p.GGCLIPR_COD,
                                               p.GGCLIPR_NOM,
                                               p.RSOCIAL_COD,
                                               p.RSOCIAL_NOM,
                                               p.SITUACION,
                                               p.MONEDAS_COD,
                                               p.MONEDAS_DES
                                               )), p_pagina, p_elementos);
    }

    /// <summary>
    /// Obtiene una lista de recargos para una factura de venta.
    /// </summary>
    /// <param name="p_empgrupo_cod">Empresa grupo.</param>
    /// <param name="p_emp_cod">Empresa.</param>
    /// <param name="p_factutipo_cod">Tipo de factura.</param>
    /// <param name="p_n_factura">Número de factura.</param>
    /// <param name="p_filtros">Filtros.</param>
    /// <param name="p_orden">Orden.</param>
    /// <param name="p_pagina">Página.</param>
    /// <param name="p_elementos">Elementos.</param>
    /// <returns>Lista de recargos de la factura.</returns>
    public IEnumerable<DesRec> DameListaRecargos(string p_empgrupo_cod,
                                                   string p_emp_cod,
                                                   string p_factutipo_cod,
                                                   int p_n_factura,
                                                   Condicion p_filtros,
                                                   Ordenacion? p_orden,
                                                   int? p_pagina,
                                                   int? p_elementos)
    {
        // Options are built as for the discounts.
        var opcionesListado = OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);
        // Footer surcharges routine, called with exactly the arguments DameListaDescuentosFacturas
        // gives the discounts routine.
        var resultado = Dalrazo.Bd.Cs_b2x_pkg.DAME_REC_PIE(Transaccion,
                                                          p_empgrupo_cod,
                                                          p_emp_cod,
                                                          "V",
                                                          "FAC",
                                                          p_factutipo_cod,
                                                          p_n_factura,
                                                          null,
                                                          idioma.CultureInfo.Name,
                                                          opcionesListado
                                                          );

        // Uses the same DesRec mapping as the discounts, with the same non-null requirement on
        // BASE, PJ_DTO and IMPORTE.
        return resultado.Select(d => new IRepositorioDeFacturasVenta.DesRec(d.GGDTOTIP_COD,
                                                                             d.GGDTOTIP_DES,
                                                                             d.BASE!.Value,
                                                                             d.PJ_DTO!.Value,
                                                                             d.IMPORTE!.Value,
                                                                             d.MONEDAS_COD,
                                                                             d.MONEDAS_DES,
                                                                             d.MONEDAS_ISO)
                        );
    }
}
