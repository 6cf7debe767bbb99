/*
 * Checks the invoice and purchase-order repositories against fixed seed data. Each fact gets a
 * repository from Peticiones.Repositorio, either for a given user (Peticiones.Cliente, Proveedor,
 * Peticiones.Agente or one built by Otro) or with no user argument. It then compares listings,
 * detail records and footer amounts with literal values. The footer values add up: line totals
 * minus discounts, plus surcharges and taxes, give each document's total, and the due-date amounts
 * add up to the invoice total. The verification facts try each permission against each kind of
 * document and expect NotSupportedException for an undefined permission value.
 */
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Filtros;
using static Dalrazo.Pruebas.PruebasDeCompras;
using FV = Dalrazo.Api.Abstracciones.B2B.Repositorios.IRepositorioDeFacturasVenta;
using FC = Dalrazo.Api.Abstracciones.B2B.Repositorios.IRepositorioDeFacturasCompra;
using PC = Dalrazo.Api.Abstracciones.B2B.Repositorios.IRepositorioDePedidosCompra;

namespace Dalrazo.Pruebas;

/// <summary>
/// Invoices and purchase orders on the seed: sales invoices FV 1 (customer 1001, open, one due date
/// collected and one pending), FV 2 (1001, closed), FV 3 (1002); purchase invoices FC 1 (supplier 2001,
/// open), FC 2 (2002, closed); purchase orders PC 1 (2001, agent 10, open), PC 2 (2001, agent 11, closed).
/// </summary>
public class PruebasDeComprasFacturas
{
    [Fact]
    public void Facturas_de_venta_del_usuario_con_lineas_y_pie()
    {
        // The customer user sees only FV 1 and FV 2, so every list and detail call in this fact is
        // limited to customer 1001's invoices.
        var l_repositorio = Peticiones.Repositorio<IRepositorioDeFacturasVenta>(Peticiones.Cliente);

        // Arguments after the condition are ordering, page and page size. Sorting by n_factura
        // descending gives 2, 1, and page 1 of size 1 keeps only FV 2.
        var l_pagina = l_repositorio.DameListaFacturas("G1", "E1", Todo, new Ordenacion("n_factura", true), 1, 1);
        Assert.Equal((2, 1, 1), (Assert.Single(l_pagina.Elementos).N_factura, l_pagina.Pagina, l_pagina.ElementosPorPagina));
        // With null ordering and paging, the call returns all of the user's invoices. Here they
        // come back as 1, 2.
        Assert.Equal([1, 2], l_repositorio.DameListaFacturas("G1", "E1", Todo, null, null, null).Elementos.Select(f => f.N_factura));
        // FV 3 belongs to customer 1002, so the detail call returns null for this user instead of
        // throwing.
        Assert.Null(l_repositorio.DameFichaFactura("G1", "E1", "FV", 3));

        var l_factura = l_repositorio.DameFichaFactura("G1", "E1", "FV", 1)!;
        Assert.Equal(("Factura de venta", "Luis Pardo", "A", "Giro a 30 días", "Recibo", "N"),
            (l_factura.Factutipo_des, l_factura.Gvagente_nom, l_factura.S_factura, l_factura.Fpago_des, l_factura.Tefect_des, l_factura.Contabilizada));
        Assert.Equal((233m, 4.66m, 2.28m, 48.43m, 279.05m), (l_factura.Importe_lineas, l_factura.Importe_dto, l_factura.Importe_rec, l_factura.Importe_impu, l_factura.Importe_total));
        // The two due dates are 139.52 (collected) and 139.53 (pending), which add up to 279.05.
        // The pending amount and the next due amount both equal the uncollected 139.53.
        Assert.Equal((139.53m, new DateTime(2026, 4, 30), 139.53m), (l_factura.Importe_pdte, l_factura.F_prox_vcto!.Value, l_factura.Importe_prox_vcto!.Value));
        Assert.Equal(("Oficinas", "Valencia", "España"), (l_factura.Direccion.Rsocdir_nom, l_factura.Direccion.Provi_nom, l_factura.Direccion.Paises_nom));

        // Both lines come from delivery note AV 1, and their amounts 125 and 108 add up to the 233
        // line total on the invoice.
        Assert.Equal([("AV", 1, 1, 125m), ("AV", 1, 2, 108m)],
            l_repositorio.DameLineasFacturas("G1", "E1", "FV", 1, Todo, null, null, null).Select(l => (l.Ggalbtip_cod!, l.N_albaran, l.N_lin, l.Importe)));
        Assert.Equal(("PP", 4.66m), l_repositorio.DameListaDescuentosFacturas("G1", "E1", "FV", 1, Todo, null, null, null).Select(d => (d.Ggdtotip_cod!, d.Importe)).Single());
        // The surcharge base 228.34 is the line total 233 minus the 4.66 discount, and 1% of it
        // rounds to 2.28.
        Assert.Equal((228.34m, 2.28m), l_repositorio.DameListaRecargos("G1", "E1", "FV", 1, Todo, null, null, null).Select(d => (d.Base, d.Importe)).Single());
        Assert.Equal(FV.VerificacionFactura.PERMITE_EDITAR_Y_BORRAR, l_repositorio.VerificaFactura("G1", "E1", "FV", 1, FV.Permite.BORRAR));
    }

    [Fact]
    public void Vencimientos_de_las_facturas_de_venta_del_usuario()
    {
        var l_repositorio = Peticiones.Repositorio<IRepositorioDeFacturasVenta>(Peticiones.Cliente);

        // Due dates of the customer's invoices sorted by f_vcto. FV 1 has two sequences and FV 2
        // has one, and FV 3 is absent because it belongs to another customer.
        var l_vencimientos = l_repositorio.DameListaVcto("G1", "E1", Todo, new Ordenacion("f_vcto"), null, null).Elementos;
        Assert.Equal([(1, 1, 139.52m), (1, 2, 139.53m), (2, 1, 108.9m)], l_vencimientos.Select(v => (v.N_factura, v.N_sec, v.I_monemp)));
        // The first due date is the collected one, so its state, effect type and Situacion read as
        // collected, and the customer name comes from the invoice's party.
        Assert.Equal(("Cobrado", "Recibo", "COBRADO", "Ferretería Norte"), (l_vencimientos[0].Cfestado_des, l_vencimientos[0].Tefect_des, l_vencimientos[0].Situacion, l_vencimientos[0].Ggclipr_nom));
        Assert.NotEqual("COBRADO", l_vencimientos[1].Situacion);

        // Filtering on cfestado_cod 'C' leaves the collected due dates FV 1/1 and FV 2/1. Page 2
        // of size 1 therefore returns the single FV 2 entry.
        var l_pagina = l_repositorio.DameListaVcto("G1", "E1", Condicion.Crea("(cfestado_cod:'C')"), new Ordenacion("f_vcto"), 2, 1);
        Assert.Equal((2, 2, 1), (Assert.Single(l_pagina.Elementos).N_factura, l_pagina.Pagina, l_pagina.ElementosPorPagina));
    }

    /// <summary>
    /// Codes: 0 the user's open invoice, 1 another customer's, 2 another user's, 3 closed.
    /// </summary>
    [Fact]
    public void Verifica_factura_de_venta_por_codigo_y_permiso()
    {
        // The expected results below hold for this user, for whom FV 1 is open and their own, FV 2
        // is closed and FV 3 belongs to customer 1002.
        var l_cliente = Peticiones.Repositorio<IRepositorioDeFacturasVenta>(Peticiones.Cliente);

        Assert.Equal(FV.VerificacionFactura.PERMITE_EDITAR_Y_BORRAR, l_cliente.VerificaFactura("G1", "E1", "FV", 1, FV.Permite.EDITAR));
        Assert.Equal(FV.VerificacionFactura.NO_PERMITE_EDITAR_Y_BORRAR_PROVISIONAL, l_cliente.VerificaFactura("G1", "E1", "FV", 3, FV.Permite.EDITAR));
        Assert.Equal(FV.VerificacionFactura.NO_PERMITE_EDITAR_Y_BORRAR_PROVISIONAL, l_cliente.VerificaFactura("G1", "E1", "FV", 3, FV.Permite.BORRAR));
        // A repository opened for Otro(1001) gets the DOCUMENTO result on FV 1 for both
        // permissions, while the owning customer gets PERMITE.
        Assert.Equal(FV.VerificacionFactura.NO_PERMITE_EDITAR_Y_BORRAR_DOCUMENTO, Peticiones.Repositorio<IRepositorioDeFacturasVenta>(Otro(1001)).VerificaFactura("G1", "E1", "FV", 1, FV.Permite.EDITAR));
        Assert.Equal(FV.VerificacionFactura.NO_PERMITE_EDITAR_Y_BORRAR_DOCUMENTO, Peticiones.Repositorio<IRepositorioDeFacturasVenta>(Otro(1001)).VerificaFactura("G1", "E1", "FV", 1, FV.Permite.BORRAR));
        // For the closed FV 2, the result depends on the permission: EDITAR still returns
        // PERMITE_EDITAR_Y_BORRAR, while BORRAR returns the PROVISIONAL result.
        Assert.Equal(FV.VerificacionFactura.PERMITE_EDITAR_Y_BORRAR, l_cliente.VerificaFactura("G1", "E1", "FV", 2, FV.Permite.EDITAR));
        Assert.Equal(FV.VerificacionFactura.NO_PERMITE_EDITAR_Y_BORRAR_PROVISIONAL, l_cliente.VerificaFactura("G1", "E1", "FV", 2, FV.Permite.BORRAR));
        // Casting 9 to Permite produces a value outside the named members, and the repository
        // answers it with NotSupportedException rather than a verification result.
        Assert.Throws<NotSupportedException>(() => l_cliente.VerificaFactura("G1", "E1", "FV", 1, (FV.Permite)9));
    }

    [Fact]
    public void Facturas_de_compra_del_proveedor_con_lineas_pie_y_verificacion()
    {
        // The supplier user sees FC 1 only. Calls made with no user argument see both purchase
        // invoices.
        var l_repositorio = Peticiones.Repositorio<IRepositorioDeFacturasCompra>(Proveedor);

        Assert.Equal([1], l_repositorio.DameListaFacturas("G1", "E1", Todo, null, null, null).Select(f => f.N_factura));
        // Without a user, sorting n_factura descending on page 1 of size 5 returns both invoices
        // as 2, 1. The page size exceeds the count, so nothing is cut.
        Assert.Equal([2, 1], Peticiones.Repositorio<IRepositorioDeFacturasCompra>().DameListaFacturas("G1", "E1", Todo, new Ordenacion("n_factura", true), 1, 5).Select(f => f.N_factura));
        var l_factura = l_repositorio.DameFichaFactura("G1", "E1", "FC", 1)!;
        // FC 1 is already posted ("S"), yet Importe_pdte equals Importe_total, so none of its
        // 820.32 is collected.
        Assert.Equal(("Suministros Eléctricos", "S", "Transferencia", 820.32m, 820.32m, new DateTime(2026, 3, 2)),
            (l_factura.Ggclipr_nom, l_factura.Contabilizada, l_factura.Fpago_des, l_factura.Importe_total, l_factura.Importe_pdte, l_factura.F_prox_vcto!.Value));
        Assert.Equal(("Getafe", "Madrid"), (l_factura.Direccion.Poblac_nom, l_factura.Direccion.Provi_nom));

        Assert.Equal([("AC", 1, 350m), ("AC", 2, 342m)], l_repositorio.DameLineasFacturas("G1", "E1", "FC", 1, Todo, null, null, null).Select(l => (l.Ggalbtip_cod!, l.N_lin, l.Importe)));
        // The PPC discount of 20.76 is 3% of the 692 line total (350 + 342).
        Assert.Equal(("PPC", 20.76m), l_repositorio.DameListaDescuentosFacturas("G1", "E1", "FC", 1, Todo, null, null, null).Select(d => (d.Ggdtotip_cod!, d.Importe)).Single());
        // The surcharge base 671.24 is 692 minus 20.76, and 1% of it rounds to 6.71. Adding tax on
        // top gives the 820.32 total.
        Assert.Equal((671.24m, 6.71m), l_repositorio.DameListaRecargos("G1", "E1", "FC", 1, Todo, null, null, null).Select(d => (d.Base, d.Importe)).Single());

        Assert.Equal(FC.VerificacionFactura.PERMITE_EDITAR_Y_BORRAR, l_repositorio.VerificaFactura("G1", "E1", "FC", 1, FC.Permite.BORRAR));
        // FC 2 is closed, so EDITAR already returns the PROVISIONAL result for this supplier, who
        // does not own it.
        Assert.Equal(FC.VerificacionFactura.NO_PERMITE_EDITAR_Y_BORRAR_PROVISIONAL, l_repositorio.VerificaFactura("G1", "E1", "FC", 2, FC.Permite.EDITAR));
        Assert.Equal(FC.VerificacionFactura.NO_PERMITE_EDITAR_Y_BORRAR_DOCUMENTO, Peticiones.Repositorio<IRepositorioDeFacturasCompra>(Otro(2001)).VerificaFactura("G1", "E1", "FC", 1, FC.Permite.BORRAR));
        // Supplier 2002 owns the closed FC 2. For that user, EDITAR is allowed and BORRAR returns
        // PROVISIONAL, the same split as the closed FV 2 above.
        var l_de2002 = Peticiones.Repositorio<IRepositorioDeFacturasCompra>(Otro(2002));
        Assert.Equal(FC.VerificacionFactura.PERMITE_EDITAR_Y_BORRAR, l_de2002.VerificaFactura("G1", "E1", "FC", 2, FC.Permite.EDITAR));
        Assert.Equal(FC.VerificacionFactura.NO_PERMITE_EDITAR_Y_BORRAR_PROVISIONAL, l_de2002.VerificaFactura("G1", "E1", "FC", 2, FC.Permite.BORRAR));
        Assert.Throws<NotSupportedException>(() => l_repositorio.VerificaFactura("G1", "E1", "FC", 1, (FC.Permite)9));
    }

    [Fact]
    public void Pedidos_de_compra_por_agente_con_lineas_direcciones_y_pie()
    {
        // A repository with no user argument sees both purchase orders. Later calls compare it
        // with the agent's and Otro(2001)'s views.
        var l_repositorio = Peticiones.Repositorio<IRepositorioDePedidosCompra>();

        // The agent user sees only PC 1, the order assigned to agent 10.
        Assert.Equal([1], Peticiones.Repositorio<IRepositorioDePedidosCompra>(Peticiones.Agente).DameListaPedidos("G1", "E1", Todo, null!, null, null).Select(p => p.N_PEDIDO));
        // With no user restriction, both orders match type PC. PC 2 sorts first by f_ped
        // descending, so page 1 of size 1 returns it.
        Assert.Equal([2], l_repositorio.DameListaPedidos("G1", "E1", Condicion.Crea("(ggpedtip_cod:'PC')"), new Ordenacion("f_ped", true), 1, 1).Select(p => p.N_PEDIDO));
        // Otro(2001) sees an empty list even though supplier 2001 is the party on both orders.
        Assert.Empty(Peticiones.Repositorio<IRepositorioDePedidosCompra>(Otro(2001)).DameListaPedidos("G1", "E1", Todo, null!, null, null));
        var l_pedido = l_repositorio.DameFichaPedido("G1", "E1", "PC", 1);
        Assert.Equal(("Pedido de compra", "Suministros Eléctricos", "Luis Pardo", new DateTime(2026, 1, 10), "PED-PROV-1"),
            (l_pedido.GGPEDTIP_DES, l_pedido.GGCLIPR_NOM, l_pedido.GVAGENTE_DES, l_pedido.F_PED, l_pedido.SU_REF_PED));
        // Footer trace: 932 lines minus the 27.96 discount gives 904.04. The surcharge of 9.04 and
        // the taxes bring it to 1104.83.
        Assert.Equal((932m, 27.96m, 9.04m, 1104.83m), (l_pedido.IMPORTE_LINEAS, l_pedido.IMPORTE_DTO, l_pedido.IMPORTE_REC, l_pedido.IMPORTE_TOTAL));

        Assert.Equal([1, 2, 3], l_repositorio.DameListaLineas("G1", "E1", "PC", 1, Todo, null!, null, null).Select(l => l.N_LIN));
        var l_linea = l_repositorio.DameFichaLinea("G1", "E1", "PC", 1, 3);
        Assert.Equal(("A004", 240m, 0m, new DateTime(2026, 2, 15), "Entrega en palés", "N"), (l_linea.GAART_COD, l_linea.IMPORTE, l_linea.C_SERV1, l_linea.F_ENTRPREV, l_linea.OBSER, l_linea.HIST_SN));
        // Sorting by tipo puts ENV before FAC. The detail call below looks up the FAC address by
        // that tipo code.
        Assert.Equal(["ENV", "FAC"], l_repositorio.DameListaDirecciones("G1", "E1", "PC", 1, Todo, new Ordenacion("tipo"), null, null).Select(d => d.TIPO));
        Assert.Equal("Valencia", l_repositorio.DameFichaDeDireccion("G1", "E1", "PC", 1, "FAC").POBLAC_NOM);
        // The discount is 3% of the 932 base: 932 × 3 / 100 = 27.96.
        Assert.Equal((932m, 3m, 27.96m), l_repositorio.DameListaDescuentos("G1", "E1", "PC", 1, Todo, null!, null, null).Select(d => (d.Base, d.Pj_dto, d.Importe)).Single());
        // The surcharge base 904.04 is 932 minus 27.96, and 1% of it rounds to 9.04.
        Assert.Equal((904.04m, 9.04m), l_repositorio.DameListaRecargos("G1", "E1", "PC", 1, Todo, null!, null, null).Select(d => (d.Base, d.Importe)).Single());
    }

    /// <summary>
    /// Codes: 0 the supplier's open order, 1 missing, 2 another user's, 3 closed (PC 2).
    /// </summary>
    [Fact]
    public void Verifica_pedido_de_compra_y_su_linea_por_codigo_y_permiso()
    {
        var l_proveedor = Peticiones.Repositorio<IRepositorioDePedidosCompra>(Proveedor);
        var l_otro = Peticiones.Repositorio<IRepositorioDePedidosCompra>(Otro(2001));

        // The expected results below hold for this supplier, for whom PC 1 is open and their own,
        // PC 2 is closed and order 9 does not exist.
        Assert.Equal(PC.VerificacionPedido.ok, l_proveedor.Verificapedido("G1", "E1", "PC", 1, PC.Permite.borVenta));
        // The nonexistent order 9 returns esPedidoDeVenta for both permissions, so a missing order
        // and a closed order deleted with borVenta get the same result.
        Assert.Equal(PC.VerificacionPedido.esPedidoDeVenta, l_proveedor.Verificapedido("G1", "E1", "PC", 9, PC.Permite.borVenta));
        Assert.Equal(PC.VerificacionPedido.esPedidoDeVenta, l_proveedor.Verificapedido("G1", "E1", "PC", 9, PC.Permite.reClonar));
        // The Otro(2001) user gets pedidoCerrado on the open PC 1 for both permissions.
        Assert.Equal(PC.VerificacionPedido.pedidoCerrado, l_otro.Verificapedido("G1", "E1", "PC", 1, PC.Permite.borVenta));
        Assert.Equal(PC.VerificacionPedido.pedidoCerrado, l_otro.Verificapedido("G1", "E1", "PC", 1, PC.Permite.reClonar));
        Assert.Equal(PC.VerificacionPedido.esPedidoDeVenta, l_proveedor.Verificapedido("G1", "E1", "PC", 2, PC.Permite.borVenta));
        // On the closed PC 2, reClonar is still allowed, while borVenta returns esPedidoDeVenta.
        Assert.Equal(PC.VerificacionPedido.ok, l_proveedor.Verificapedido("G1", "E1", "PC", 2, PC.Permite.reClonar));
        Assert.Throws<NotSupportedException>(() => l_proveedor.Verificapedido("G1", "E1", "PC", 1, (PC.Permite)9));

        Assert.Equal(PC.VerificacionPedido.ok, l_proveedor.VerificaLinea("G1", "E1", "PC", 1, 3, PC.Permite.borVenta));
        Assert.Equal(PC.VerificacionPedido.esPedidoDeVenta, l_proveedor.VerificaLinea("G1", "E1", "PC", 1, 9, PC.Permite.reClonar));
        Assert.Equal(PC.VerificacionPedido.pedidoCerrado, l_otro.VerificaLinea("G1", "E1", "PC", 1, 1, PC.Permite.reClonar));
        // A line of the closed PC 2 gets the same permission split as the order itself: reClonar
        // ok, borVenta esPedidoDeVenta.
        Assert.Equal(PC.VerificacionPedido.ok, l_proveedor.VerificaLinea("G1", "E1", "PC", 2, 1, PC.Permite.reClonar));
        Assert.Equal(PC.VerificacionPedido.esPedidoDeVenta, l_proveedor.VerificaLinea("G1", "E1", "PC", 2, 1, PC.Permite.borVenta));
    }
}
