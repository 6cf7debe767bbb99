/*
 * Reads purchase invoices and their lines, footer discounts and surcharges from database routines,
 * turns each returned row into a model record, and asks a verification routine whether an invoice
 * may be edited or deleted. Each listing method builds options from the caller's filter, order,
 * page and page size. It then calls one routine with the unit of work's current transaction, the
 * request culture name and the literal "C", and maps the rows by position into Factura, Linea or
 * DesRec. DameFichaFactura reuses DameListaFacturas with a filter on type and number. The injected
 * unit of work, language and user are shared by every call and read when the call runs.
 */
using System.Data;
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Api.Abstracciones.B2B.Modelos;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Modelos;
using Dalrazo.Idiomas.Modelos;
using Dalrazo.Bd.Servicios;
using static Dalrazo.Api.Abstracciones.B2B.Repositorios.IRepositorioDeFacturasCompra;
using static Dalrazo.Filtros.LlamadasDalrazo;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios;

/// <summary>
/// Implementación del repositorio de facturas de compra.
/// </summary>
/// <param name="p_unidadDeTrabajo">Unidad de trabajo.</param>
/// <param name="p_idioma">Idioma actual de la petición.</param>
/// <param name="p_usuario">Usuario actual de la petición.</param>
[Repositorio(typeof(IRepositorioDeFacturasCompra), ServiceLifetime.Scoped)]
public class RepositorioDeFacturasCompra(IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma, UsuarioDePeticion p_usuario) : IRepositorioDeFacturasCompra
{
    /// <summary>
    /// These hold the injected services for the instance's lifetime. Every call reads the culture
    /// name and the user codes from these same objects. The user codes go only to the invoice
    /// listing and to the verification.
    /// </summary>
    private readonly IUnidadDeTrabajo unidadDeTrabajo = p_unidadDeTrabajo;
    private readonly IdiomaDePeticion idioma = p_idioma;
    private readonly UsuarioDePeticion usuario = p_usuario;

    /// <summary>
    /// Evaluated on each access rather than cached, so every routine call runs on whatever
    /// transaction the unit of work holds at that moment.
    /// </summary>
    private IDbTransaction Transaccion => unidadDeTrabajo.Transaccion;

    /// <summary>
    /// Obtiene los datos de una factura de compra.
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
        // Builds the filter as text. The type code goes through Condicion.Escapa before it is
        // placed between the quotes, while the int is formatted in directly. For type FC and
        // number 12, with FC left unchanged by Escapa, the text is
        // (factutipo_cod:'FC',n_factura:'12').
        var filtros = Condicion.Crea($"(factutipo_cod:'{Condicion.Escapa(p_factutipo_cod)}',n_factura:'{p_n_factura}')");

        // Asks for page 1 with one element and no order, then applies SingleOrDefault. No matching
        // row gives null and one row gives that invoice. If the routine ever returned two rows
        // despite the page size, SingleOrDefault would throw InvalidOperationException. Because
        // DameListaFacturas projects lazily, the row conversion and its null checks actually run
        // here, inside SingleOrDefault.
        return DameListaFacturas(p_empgrupo_cod, p_emp_cod, filtros, null, p_elementos: 1, p_pagina: 1).SingleOrDefault();
    }

    /// <summary>
    /// Obtiene las líneas de una factura de compra.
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
        // Filter, order, page and page size are passed as given into one options value, which the
        // routine receives as its last argument.
        var opcionesListado = OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);
        // Runs the detail routine with the literal "C" where the sales repository passes "V", plus
        // the invoice type and number. The routine call happens now, but the projection below does
        // not run until the result is enumerated.
        var resultado = Dalrazo.Bd.Cs_b2x_pkg.DAME_DETALLE_FACTURA(Transaccion,
                                                          p_empgrupo_cod,
                                                          p_emp_cod,
                                                          "C",
                                                          p_factutipo_cod,
                                                          p_n_factura,
                                                          idioma.CultureInfo.Name,
                                                          opcionesListado
                                                          );

        // Maps each row by position, so the argument order must stay aligned with the Linea
        // constructor. The line number arrives as text and is parsed with Int32.Parse: "7" becomes
        // 7, while null, non-numeric or out-of-range text throws. Each !.Value only silences the
        // compiler. A null N_ALBARAN, C_UNI1, PR_PRECIO or IMPORTE throws when that row is reached
        // during enumeration, not inside this method.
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
    /// Obtiene una lista de descuentos para una factura de compra.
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
        // Options are built the same way as for the invoice lines.
        var opcionesListado = OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);
        // Footer discounts routine. It takes "C", "FAC", the type, the number and a null argument,
        // the same values DameListaRecargos passes to its own routine.
        var resultado = Dalrazo.Bd.Cs_b2x_pkg.DAME_DTOS_PIE(Transaccion,
                                                          p_empgrupo_cod,
                                                          p_emp_cod,
                                                          "C",
                                                          "FAC",
                                                          p_factutipo_cod,
                                                          p_n_factura,
                                                          null,
                                                          idioma.CultureInfo.Name,
                                                          opcionesListado
                                                          );

        // BASE, PJ_DTO and IMPORTE must be non-null in every row, otherwise enumeration throws
        // InvalidOperationException. The mapping is identical to the one in DameListaRecargos, so
        // both methods return the same DesRec shape.
        return resultado.Select(d => new IRepositorioDeFacturasCompra.DesRec(d.GGDTOTIP_COD,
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
    /// Obtiene la lista de facturas de compra.
    /// </summary>
    /// <param name="p_empgrupo_cod">Empresa grupo.</param>
    /// <param name="p_emp_cod">Empresa.</param>
    /// <param name="p_filtros">Filtros.</param>
    /// <param name="p_orden">Orden.</param>
    /// <param name="p_pagina">Página.</param>
    /// <param name="p_elementos">Elementos.</param>
    /// <returns>Lista de facturas.</returns>
    public IEnumerable<Factura> DameListaFacturas(string p_empgrupo_cod,
                                                  string p_emp_cod,
                                                  Condicion p_filtros,
                                                  Ordenacion? p_orden,
                                                  int? p_pagina,
                                                  int? p_elementos)
    {
        // These options and the projection below serve both the listing and, through
        // DameFichaFactura, the single-invoice lookup, so a change here affects both.
        var opcionesListado = OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);
        // The three user codes always come from the request user, never from the caller's
        // arguments. Only the culture name and the options vary with the caller.
        var resultado = Dalrazo.Bd.Cs_b2x_pkg.DAME_LISTA_FACTURA(Transaccion,
                                                               p_empgrupo_cod,
                                                               p_emp_cod,
                                                               "C",
                                                               usuario.Ggclipr_cod,
                                                               usuario.Gvagente_cod,
                                                               usuario.Usrnom_cod,
                                                               idioma.CultureInfo.Name,
                                                               opcionesListado
                                                               );

        // Maps each row by position into Factura, with a nested Direccion built from the same
        // row's address columns; the argument order must match both constructors. N_FACTURA,
        // GGCLIPR_COD, F_FACTURA, IMPORTE_REC and the other amount columns use !.Value and throw
        // on null when the row is enumerated. F_PROX_VCTO and IMPORTE_PROX_VCTO are passed without
        // .Value. Unlike the sales listing, no GVAGENTE columns are passed.
        return resultado.Select(p => new Factura(p.FACTUTIPO_COD,
                                                          p.FACTUTIPO_DES,
                                                          p.N_FACTURA!.Value,
                                                          p.GGCLIPR_COD!.Value,
                                                          p.GGCLIPR_NOM,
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
                                                                         p.MONEDAS_ISO)
                        );
    }

    /// <summary>
    /// Obtiene una lista de recargos para una factura de compra.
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
        // Options are built as in the other per-invoice listings.
        var opcionesListado = OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);
        // Footer surcharges routine, called with exactly the arguments DameListaDescuentosFacturas
        // passes to the discounts routine.
        var resultado = Dalrazo.Bd.Cs_b2x_pkg.DAME_REC_PIE(Transaccion,
                                                          p_empgrupo_cod,
                                                          p_emp_cod,
                                                          "C",
                                                          "FAC",
                                                          p_factutipo_cod,
                                                          p_n_factura,
                                                          null,
                                                          idioma.CultureInfo.Name,
                                                          opcionesListado
                                                          );

        // Uses the same DesRec mapping as the discounts, with the same non-null requirement on
        // BASE, PJ_DTO and IMPORTE.
        return resultado.Select(d => new IRepositorioDeFacturasCompra.DesRec(d.GGDTOTIP_COD,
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
        // Asks the verification routine about the invoice header, passing "C", the invoice
        // identity, "FAC" and the request user's codes. The integer result comes back through the
        // out parameter, and only the switch below interprets it.
        Dalrazo.Bd.Cs_b2x_verif_pkg.VERIF_CAB_DOCUM(Transaccion,
                                                   p_empgrupo_cod,
                                                   p_emp_cod,
                                                   "C",
                                                   p_factutipo_cod,
                                                   p_n_factura,
                                                   "FAC",
                                                   usuario.Ggclipr_cod,
                                                   usuario.Usrnom_cod,
                                                   out var resultado);

        // Maps the pair of requested operation and result code. Codes 0, 1 and 2 give the same
        // answer for editing and for deleting, but code 3 differs. (EDITAR, 3) returns
        // PERMITE_EDITAR_Y_BORRAR, while (BORRAR, 3) returns
        // NO_PERMITE_EDITAR_Y_BORRAR_PROVISIONAL. Any other code, or any Permite value other than
        // EDITAR and BORRAR, throws NotSupportedException.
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
}
