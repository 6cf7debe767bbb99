/*
 * Reads purchase orders with their addresses, lines and footer discounts and surcharges through
 * Cs_b2x_pkg, and checks through Cs_b2x_verif_pkg whether an order or one of its lines may be
 * acted on. Every list method turns a Condicion, an Ordenacion and page values into one filter
 * string with OpcionesListado. It passes that string to the package together with the company keys
 * and the request culture name, and maps each returned row into an IRepositorioDePedidosCompra
 * record. Each Ficha method builds its own Condicion and reads page 1 of one element from the
 * matching list method.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Api.Abstracciones.B2B.Modelos;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Idiomas.Modelos;
using static Dalrazo.Api.Abstracciones.B2B.Repositorios.IRepositorioDePedidosCompra;
using Dalrazo.Bd;
namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios;

[Repositorio(typeof(IRepositorioDePedidosCompra), ServiceLifetime.Scoped)]
public class RepositorioDePedidosCompra : RepositorioDeDocumentos, IRepositorioDePedidosCompra
{
    /// <summary>
    /// Re-reads the unit of work's current transaction on every access,
    /// so each call joins whatever transaction is open at that moment.
    /// </summary>
    private System.Data.IDbTransaction Transaccion {
        get { return unidadDeTrabajo.Transaccion; }
    }

    /// <summary>
    /// All three dependencies go to RepositorioDeDocumentos, which supplies the unidadDeTrabajo,
    /// idioma and usuario members used throughout this class.
    /// </summary>
    public RepositorioDePedidosCompra(IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma, UsuarioDePeticion p_usuario)
        : base(p_unidadDeTrabajo, p_idioma, p_usuario)
    {}


    /// <inheritdoc/>
    public IRepositorioDePedidosCompra.Pedido DameFichaPedido(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido)
    {
        // The order type goes through Condicion.Escapa before being quoted, while the int number
        // is interpolated as is; for type AB and number 12 the condition text is
        // (ggpedtip_cod:'AB',n_pedido:'12').
        Condicion l_condicion = Condicion.Crea($"(ggpedtip_cod:'{Condicion.Escapa(p_ggpedtip_cod)}',n_pedido:'{p_n_pedido}')");

        // Requests page 1 of one element with no ordering; SingleOrDefault yields null when no
        // order matches.
        return DameListaPedidos(p_empgrupo_cod, p_emp_cod, l_condicion, null, 1, 1).SingleOrDefault();
    }

    public System.Collections.Generic.IEnumerable<IRepositorioDePedidosCompra.Pedido> DameListaPedidos(string p_empgrupo_cod, string p_emp_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos)
    {
        string l_filtro = p_filtros.OpcionesListado(p_orden, p_pagina, p_elementos);

        // Besides the fixed "C" code and the culture name, the request user's Ggclipr_cod,
        // Gvagente_cod and Usrnom_cod are passed. Unlike the country lists there is no ToArray, so
        // the Select runs only when the caller enumerates.
        return Cs_b2x_pkg.DAME_LISTA_PEDIDO(Transaccion, p_empgrupo_cod, p_emp_cod, "C", usuario.Ggclipr_cod, usuario.Gvagente_cod, usuario.Usrnom_cod, idioma.CultureInfo.Name, l_filtro).Select(p => new IRepositorioDePedidosCompra.Pedido
        (
            GGPEDTIP_COD: p.GGPEDTIP_COD,
            GGPEDTIP_DES: p.GGPEDTIP_DES,
            N_PEDIDO: p.N_PEDIDO!.Value,
            GGCLIPR_COD: p.GGCLIPR_COD!.Value,
            GGCLIPR_NOM: p.GGCLIPR_NOM,
            GVAGENTE_COD: p.GVAGENTE_COD,
            GVAGENTE_DES: p.GVAGENTE_DES,
            F_PED: p.F_PED!.Value,
            GGESTADO_COD: p.GGESTADO_COD,
            GGESTADO_DES: p.GGESTADO_DES,
            RSOCIAL_COD: p.RSOCIAL_COD,
            RSOCIAL_NOM: p.RSOCIAL_NOM,
            GGMENVIO_COD: p.GGMENVIO_COD,
            GGMENVIO_DES: p.GGMENVIO_DES,
            PORTPAG: p.PORTPAG,
            ATTE: p.ATTE,
            MONEDAS_COD: p.MONEDAS_COD,
            MONEDAS_DES: p.MONEDAS_DES,
            IMPORTE_LINEAS: p.IMPORTE_LINEAS!.Value,
            IMPORTE_DTO: p.IMPORTE_DTO!.Value,
            IMPORTE_IMPU: p.IMPORTE_IMPU!.Value,
            IMPORTE_TOTAL: p.IMPORTE_TOTAL!.Value,
            HIST_SN: p.HIST_SN,
            SU_REF_PED: p.SU_REF_PED,
            CLASIFPRO1: p.CLASIFPRO1,
            CLASIFPRO2: p.CLASIFPRO2,
            CLASIFPRO3: p.CLASIFPRO3,
            COMENTARIO: p.COMENTARIO,
            IMPORTE_REC: p.IMPORTE_REC!.Value,
            MONEDAS_ISO: p.MONEDAS_ISO
        ));
    }


    /// <summary>
    /// Runs the header check with the fixed "C" and "PED" codes and the user's client and user
    /// codes, then translates the decimal result according to p_permite.
    /// </summary>
    public VerificacionPedido Verificapedido(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, Permite p_permite)
    {
        Cs_b2x_verif_pkg.VERIF_CAB_DOCUM(Transaccion, p_empgrupo_cod, p_emp_cod, "C"   , p_ggpedtip_cod, p_n_pedido   , "PED", usuario.Ggclipr_cod, usuario.Usrnom_cod, out decimal? l_resultado);

        // Results 0, 1 and 2 mean the same in both modes, but 3 gives esPedidoDeVenta for borVenta
        // and ok for reClonar. A null result, any other number, or any other Permite value throws
        // NotSupportedException.
        return p_permite switch
        {
            Permite.borVenta          => l_resultado switch
                                    {
                                        0 => VerificacionPedido.ok,
                                        1 => VerificacionPedido.esPedidoDeVenta,
                                        2 => VerificacionPedido.pedidoCerrado,
                                        3 => VerificacionPedido.esPedidoDeVenta,
                                        _ => throw new NotSupportedException()
                                    },
            Permite.reClonar          => l_resultado switch
                                    {
                                        0 => VerificacionPedido.ok,
                                        1 => VerificacionPedido.esPedidoDeVenta,
                                        2 => VerificacionPedido.pedidoCerrado,
                                        3 => VerificacionPedido.ok,
                                        _ => throw new NotSupportedException()
                                    },
            _ => throw new NotSupportedException()
        };
    }

    public VerificacionPedido VerificaLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, int p_n_linea, Permite p_permite)
    {
        // The header is checked first with the same mode; any answer other than ok, such as
        // pedidoCerrado, is returned without running the line check.
        VerificacionPedido l_verificacionPedido = Verificapedido(p_empgrupo_cod, p_emp_cod, p_ggpedtip_cod, p_n_pedido, p_permite);
        if (l_verificacionPedido != VerificacionPedido.ok)
            return l_verificacionPedido;

        Cs_b2x_verif_pkg.VERIF_LINEA_DOCUM(Transaccion, p_empgrupo_cod, p_emp_cod, "C"   , p_ggpedtip_cod, p_n_pedido, null, null, p_n_linea, "PED", usuario.Ggclipr_cod, usuario.Usrnom_cod, out decimal? l_resultado);

        // Same translation as the header check, so a line result of 3 is esPedidoDeVenta for
        // borVenta and ok for reClonar, and null or unknown values throw.
        return p_permite switch
        {
            Permite.borVenta          => l_resultado switch
                                    {
                                        0 => VerificacionPedido.ok,
                                        1 => VerificacionPedido.esPedidoDeVenta,
                                        2 => VerificacionPedido.pedidoCerrado,
                                        3 => VerificacionPedido.esPedidoDeVenta,
                                        _ => throw new NotSupportedException()
                                    },
            Permite.reClonar          => l_resultado switch
                                    {
                                        0 => VerificacionPedido.ok,
                                        1 => VerificacionPedido.esPedidoDeVenta,
                                        2 => VerificacionPedido.pedidoCerrado,
                                        3 => VerificacionPedido.ok,
                                        _ => throw new NotSupportedException()
                                    },
            _ => throw new NotSupportedException()
        };
    }


    /// <summary>
    /// Passes the order's type and number with the fixed "C" and "PED" codes, a null argument and
    /// the culture name. No column uses .Value, so null columns pass straight into the Direccion
    /// record.
    /// </summary>
    public System.Collections.Generic.IEnumerable<IRepositorioDePedidosCompra.Direccion> DameListaDirecciones(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos)
    {
        string l_filtro = p_filtros.OpcionesListado(p_orden, p_pagina, p_elementos);

        return Cs_b2x_pkg.DAME_LISTA_DIRDOCUM(Transaccion, p_empgrupo_cod, p_emp_cod, "C", "PED", p_ggpedtip_cod, p_n_pedido, null, idioma.CultureInfo.Name, l_filtro).Select(d => new IRepositorioDePedidosCompra.Direccion(
                    TIPO           : d.TIPO   ,
                    RSOCDIR_COD    : d.RSOCDIR_COD,
                    RSOCDIR_NOM    : d.RSOCDIR_NOM,
                    DIR            : d.DIR ,
                    COD_POSTAL     : d.COD_POSTAL ,
                    POBLAC_COD     : d.POBLAC_COD ,
                    POBLAC_NOM     : d.POBLAC_NOM ,
                    PROVI_COD      : d.PROVI_COD ,
                    PROVI_NOM      : d.PROVI_NOM ,
                    PAISES_COD     : d.PAISES_COD ,
                    PAISES_NOM     : d.PAISES_NOM ,
                    TELEFONO       : d.TELEFONO ,
                    EMAIL          : d.EMAIL,
                    TELEFAX        : d.TELEFAX
                    ));
    }
    
    /// <inheritdoc/>
    public IRepositorioDePedidosCompra.Direccion DameFichaDeDireccion(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, string p_tipo)
    {
        // The address type is escaped and then quoted by concatenation; for type X the condition
        // is (tipo:'X').
        Condicion l_condicion = Condicion.Crea("(tipo:'" + Condicion.Escapa(p_tipo) + "')");
        
        // Page 1 of one element; SingleOrDefault returns null when the order has no address of
        // that type.
        return DameListaDirecciones(p_empgrupo_cod, p_emp_cod, p_ggpedtip_cod, p_n_pedido, l_condicion, null, 1, 1).SingleOrDefault();
    }

    public System.Collections.Generic.IEnumerable<IRepositorioDePedidosCompra.Linea> DameListaLineas(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos)
    {
        string l_filtro = p_filtros.OpcionesListado(p_orden, p_pagina, p_elementos);

        // Lines are mapped lazily like orders. N_LIN, C_UNI1, C_SERV1, PR_PRECIO, PJ_DTOMED,
        // IMPORTE and F_ENTRPREV use !.Value and throw if null, while DISPONIBILIDAD and
        // F_DISPONIBLE are copied as is. U1_DES is filled from the GAUNITIP_UNI1_DES column.
        return Cs_b2x_pkg.DAME_LINEAS_PED(Transaccion, p_empgrupo_cod, p_emp_cod, "C", p_ggpedtip_cod, p_n_pedido, idioma.CultureInfo.Name, l_filtro).Select(l => new IRepositorioDePedidosCompra.Linea(
                    N_LIN         : l.N_LIN!.Value        ,          	
                    GAART_COD     : l.GAART_COD,
                    GAART_DES     : l.GAART_DES,
                    DESCRIP       : l.DESCRIP  ,           	
                    GAALMNOM_COD  : l.GAALMNOM_COD,
                    GAALMNOM_DES  : l.GAALMNOM_DES,
                    C_UNI1        : l.C_UNI1!.Value       ,                  	
                    C_SERV1       : l.C_SERV1!.Value      ,                  	
                    GAUNITIP_UNI1 : l.GAUNITIP_UNI1,
                    U1_DES        : l.GAUNITIP_UNI1_DES     ,                  	
                    PR_PRECIO     : l.PR_PRECIO!.Value    ,                  	
                    PJ_DTOMED     : l.PJ_DTOMED!.Value    ,               	
                    IMPORTE       : l.IMPORTE!.Value      ,                  	
                    OBSER         : l.OBSER ,
                    F_ENTRPREV    : l.F_ENTRPREV!.Value   ,               	
                    HIST_SN       : l.HIST_SN               ,            	
                    DISPONIBILIDAD: l.DISPONIBILIDAD,   	
                    F_DISPONIBLE  : l.F_DISPONIBLE          ,           	
                    MONEDAS_COD   : l.MONEDAS_COD,	
                    MONEDAS_DES   : l.MONEDAS_DES,	
                    MONEDAS_ISO   : l.MONEDAS_ISO	
                     ));
    }

    /// <inheritdoc/>
    public IRepositorioDePedidosCompra.Linea DameFichaLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, int p_n_lin)
    {
        // The line number is an int, so it is interpolated without Escapa; for n_lin 5 the
        // condition is (n_lin:'5').
        Condicion l_condicion = Condicion.Crea($"(n_lin:'{p_n_lin}')");
        
        // SingleOrDefault returns null when the order has no such line.
        return DameListaLineas(p_empgrupo_cod, p_emp_cod, p_ggpedtip_cod, p_n_pedido, l_condicion, null, 1, 1).SingleOrDefault();
    }

    public System.Collections.Generic.IEnumerable<IRepositorioDePedidosCompra.DesRec> DameListaDescuentos(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos)
    {
        string l_filtro = p_filtros.OpcionesListado(p_orden, p_pagina, p_elementos);

        // Uses the same fixed "C" and "PED" codes and null argument as the address call; BASE,
        // PJ_DTO and IMPORTE must be non-null or enumeration throws.
        return Cs_b2x_pkg.DAME_DTOS_PIE(Transaccion, p_empgrupo_cod, p_emp_cod, "C", "PED", p_ggpedtip_cod, p_n_pedido, null, idioma.CultureInfo.Name, l_filtro).Select(d =>
            new IRepositorioDePedidosCompra.DesRec(d.GGDTOTIP_COD, d.GGDTOTIP_DES, d.BASE!.Value, d.PJ_DTO!.Value, d.IMPORTE!.Value, d.MONEDAS_COD, d.MONEDAS_DES, d.MONEDAS_ISO));
    }

    public System.Collections.Generic.IEnumerable<IRepositorioDePedidosCompra.DesRec> DameListaRecargos(string p_empgrupo_cod, string p_emp_cod, string p_ggpedtip_cod, int p_n_pedido, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos)
    {
        string l_filtro = p_filtros.OpcionesListado(p_orden, p_pagina, p_elementos);

        // Surcharges come from DAME_REC_PIE but are read with the same column names as discounts
        // and mapped into the same DesRec record, so the returned records do not show which of the
        // two methods produced them.
        return Cs_b2x_pkg.DAME_REC_PIE(Transaccion, p_empgrupo_cod, p_emp_cod, "C", "PED", p_ggpedtip_cod, p_n_pedido, null, idioma.CultureInfo.Name, l_filtro).Select(d =>
            new IRepositorioDePedidosCompra.DesRec(d.GGDTOTIP_COD, d.GGDTOTIP_DES, d.BASE!.Value, d.PJ_DTO!.Value, d.IMPORTE!.Value, d.MONEDAS_COD, d.MONEDAS_DES, d.MONEDAS_ISO));
    }
}
