/*
 * Checks customer and supplier figures computed from the seeded documents: consumption per article
 * over a date range, monthly sales and invoicing, sales of a single article, indicators, and the
 * customer's last operation date. Every expected value is the sum the seed produces, so changing
 * either the seed or the way a repository sums moves these numbers.
 */
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Filtros;
using static Dalrazo.Api.Abstracciones.B2B.Repositorios.IRepositorioDeClientes;

namespace Dalrazo.Pruebas;

/// <summary>
/// Figures of customers and suppliers, summed over the seed's documents (delivery notes and invoices of
/// area Compras, orders of area PedidosVenta).
/// </summary>
public class PruebasDeClientesCifras
{
    /// <summary>
    /// Bounds spanning one whole year, passed as the from and to dates of the consumption lists.
    /// </summary>
    private static readonly DateTime enero = new(2026, 1, 1);
    private static readonly DateTime diciembre = new(2026, 12, 31);

    [Fact]
    public void DameListaConsumo_suma_por_articulo_los_albaranes_de_las_fechas_y_del_agente()
    {
        var l_clientes = Peticiones.Repositorio<IRepositorioDeClientes>();

        // Page 1 of size 2, ordered by article, gives A001 and A002. Each row carries its last
        // note, last price, image (null for A002) and first product class.
        var l_consumos = l_clientes.DameListaConsumo("G1", "E1", 1001, enero, diciembre, "I", Condicion.Crea("()"), new Ordenacion("gaart_cod"), 1, 2);
        Assert.Equal([("A001", 10m, 1, 12.5m, "a001.jpg", "ELE"), ("A002", 4m, 1, 30m, null, "ELE")],
                     l_consumos.Elementos.Select(c => (c.CCO_CTA_COD, c.CANT, c.ULT_ALBARAN, c.ULT_PRECIO, c.IMG_B2X, c.CLASIFPROD1)));
        // From the start of March only A003 remains, last consumed through note 2 of type AV.
        var l_marzo = Assert.Single(l_clientes.DameListaConsumo("G1", "E1", 1001, new DateTime(2026, 3, 1), diciembre, "I", Condicion.Crea("()"), null, null, null).Elementos);
        Assert.Equal(("A003", "AV", 2, new DateTime(2026, 4, 15), 2m, "EUR"), (l_marzo.CCO_CTA_COD, l_marzo.ULT_GGALBTIP_COD, l_marzo.ULT_ALBARAN, l_marzo.ULT_F_CONSUMO, l_marzo.ULT_CANT, l_marzo.GGDIVISA_MONEDA_COD));

        // Null dates leave the range open. Customer 1002 gives one row to the default user and
        // none through the agent's request.
        Assert.Single(l_clientes.DameListaConsumo("G1", "E1", 1002, null, null, "I", Condicion.Crea("()"), null, null, null).Elementos);
        Assert.Empty(Peticiones.Repositorio<IRepositorioDeClientes>(Peticiones.Agente).DameListaConsumo("G1", "E1", 1002, null, null, "I", Condicion.Crea("()"), null, null, null).Elementos);
    }

    [Fact]
    public void DameFichaConsumo_da_el_articulo_con_su_disponibilidad()
    {
        // The file reads A002 with the same 4 units as the list, plus its availability fields.
        var l_consumo = Peticiones.Repositorio<IRepositorioDeClientes>().DameFichaConsumo("G1", "E1", 1001, null, null, "I", "A002");

        Assert.Equal(("Bombilla LED 10 W", "Bombilla LED E27 de 10 W", 4m, 0m, "N", new DateTime(2030, 3, 1)),
                     (l_consumo.CCO_CTA_NOM, l_consumo.CCO_CTA_NOM1, l_consumo.CANT, l_consumo.DISPONIBLE, l_consumo.DISPONIBLE_COD, l_consumo.DISPONIBLE_F));
    }

    [Fact]
    public void Ventas_y_facturacion_por_meses_y_venta_del_articulo()
    {
        var l_clientes = Peticiones.Repositorio<IRepositorioDeClientes>();

        // From the reference day the series holds 24 months, each dated the first of its month and
        // ending with the reference's own month. All 10 units fall in a single month.
        var l_ventas = l_clientes.DameVentasMeses("G1", "E1", 1001, "A001", new DateTime(2026, 4, 20));
        Assert.Equal((24, new DateTime(2024, 5, 1), new DateTime(2026, 4, 1), 10m), (l_ventas.Length, l_ventas[0].FECHA, l_ventas[^1].FECHA, l_ventas.Sum(v => v.CANTIDAD)));
        Assert.Equal(10m, l_ventas.Single(v => v.FECHA == new DateTime(2026, 2, 1)).CANTIDAD);

        // The date decides whether that sale counts: mid-month gives 10 units for 125, while the
        // first of the same month gives zeros. The currency stays EUR either way.
        Assert.Equal(new VentaArticulo(10m, 125m, "EUR"), l_clientes.DameVentaArticulo("G1", "E1", 1001, "A001", new DateTime(2026, 2, 15)));
        Assert.Equal(new VentaArticulo(0m, 0m, "EUR"), l_clientes.DameVentaArticulo("G1", "E1", 1001, "A001", new DateTime(2026, 2, 1)));

        var l_facturacion = l_clientes.DameFacturacionMeses("G1", "E1", 1001, new DateTime(2026, 4, 30));
        // Months with no invoicing come back as zero entries, so only the non-zero ones are
        // compared.
        Assert.Equal([new VentaMeses(new DateTime(2026, 2, 1), 279m, "EUR"), new VentaMeses(new DateTime(2026, 4, 1), 109m, "EUR")],
                     l_facturacion.Where(f => f.CANTIDAD != 0));
    }

    [Fact]
    public void Indicadores_y_VerificaClienteDoc_cuentan_los_documentos()
    {
        var l_clientes = Peticiones.Repositorio<IRepositorioDeClientes>();
        var l_proveedores = Peticiones.Repositorio<IRepositorioDeProveedores>();

        // The VENTAS indicator yields null rather than a number.
        Assert.Equal([3m, 387.95m, null], new[] { "N_PED", "IMPORTE_FAC", "VENTAS" }.Select(i => l_clientes.DameIndicador("G1", "E1", 1001, i)));
        Assert.Equal([2m, 820.32m], new[] { "N_PED", "IMPORTE_FAC" }.Select(i => l_proveedores.DameIndicador("G1", "E1", 2001, i)));

        Assert.Equal(VerificacionCliente.Correcto, l_clientes.VerificaClienteDoc("G1", "E1", 1001, "FAC"));
        Assert.Equal(VerificacionCliente.NoExiste, l_clientes.VerificaClienteDoc("G1", "E2", 1003, "FAC"));
        Assert.Equal(new DateTime(2026, 4, 30), l_clientes.DameCliente("G1", "E1", 1001, "ADMIN", "A", null).F_ult_ope);
    }
}
