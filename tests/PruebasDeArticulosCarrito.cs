/*
 * Exercises the cart repository through requests opened as the seeded customer or agent: the
 * seeded cart's totals, adding, patching and deleting lines, emptying the cart, and confirming it
 * into a sales order. Each test reads its repositories from the request's service provider and
 * compares tuples of just the fields it checks. The first two tests both expect the customer's
 * cart exactly as seeded, with its two lines. The third opens both of its requests on one composed
 * host.
 */
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Ejemplo;
using Dalrazo.Filtros;
using Dalrazo.Jsons.Modelos;

namespace Dalrazo.Pruebas;

public class PruebasDeArticulosCarrito
{
    /// <summary>
    /// Serializes the decimal into a JsonElement so it can be the value of a JSON Patch operation;
    /// quantities and other fields are passed this way.
    /// </summary>
    private static JsonPatchOperacion Operacion(string p_op, string p_path, decimal p_valor) => new(p_op, p_path, JsonSerializer.SerializeToElement(p_valor));

    [Fact]
    public void Carrito_suma_sus_lineas_se_modifica_y_se_vacia()
    {
        // The customer's email identifies the cart in every call, alongside group G1 and company
        // E1.
        var l_id = Peticiones.Cliente.Email;
        var l_carritos = Peticiones.Abre(Peticiones.Cliente).GetRequiredService<IRepositorioDeCarritos>();

        // Seeded lines: 10 × 1.20 less 10 % and 2 × 6.00 less 5 %; shipping applies under 100.
        Assert.Equal(new IRepositorioDeCarritos.Carrito("G30", "Giro a 30 días", 22.20m, 6m, 7.5m, 1.80m, "COM", 2m), l_carritos.DameCarrito("G1", "E1", l_id));

        // CreaCarrito returns the new line's number, which is 3 after the two seeded lines.
        // Worked: 4 units at 25 less 15 % is 100 − 15 = 85, and the net unit price is 25 × 0.85 =
        // 21.25.
        var l_n_item = l_carritos.CreaCarrito("G1", "E1", l_id, "A006", 4);
        var l_item = l_carritos.DameFichaItem("G1", "E1", l_id, l_n_item);
        Assert.Equal((3, 25m, 15m, 85m, 21.25m, DateTime.Today, "Unidad"), (l_item.N_item, l_item.Pr_precio, l_item.Pj_dtomed, l_item.Importe, l_item.Pr_neto, l_item.F_entrprev, l_item.Gaunitip_uni1_des));

        // The test operation must find 4 before the replace to 5 runs. The second patch targets
        // descrip and leaves quantity and amount alone, so the line reads 5 units and 5 × 21.25 =
        // 106.25.
        l_carritos.ActualizaItemCarrito("G1", "E1", l_id, l_n_item, [Operacion("test", "/c_uni1", 4), Operacion("replace", "/c_uni1", 5)]);
        l_carritos.ActualizaItemCarrito("G1", "E1", l_id, l_n_item, [Operacion("replace", "/descrip", 9)]);
        Assert.Equal((5m, 106.25m), (l_carritos.DameFichaItem("G1", "E1", l_id, l_n_item).C_uni1, l_carritos.DameFichaItem("G1", "E1", l_id, l_n_item).Importe));
        // Worked: 22.20 + 106.25 = 128.45, which is over 100, so shipping drops to 0. The discount
        // adds up the three lines' discounts: 1.20 + 0.60 + 18.75 = 20.55.
        var l_carrito = l_carritos.DameCarrito("G1", "E1", l_id);
        Assert.Equal((128.45m, 0m, 20.55m), (l_carrito.Importe, l_carrito.Imp_portes, l_carrito.Imp_dto));

        l_carritos.BorraItemCarrito("G1", "E1", l_id, 1);
        Assert.Equal([2, 3], l_carritos.DameListaItems("G1", "E1", l_id, Condicion.Crea("()"), new Ordenacion("n_item"), null, null).Select(i => i.N_item));

        l_carritos.VaciaCarrito("G1", "E1", l_id);
        Assert.Empty(l_carritos.DameListaItems("G1", "E1", l_id, Condicion.Crea("()"), null!, null, null));
        // An empty cart totals 0, which is under 100, so the shipping charge of 6 comes back.
        Assert.Equal((0m, 6m, 0m), (l_carritos.DameCarrito("G1", "E1", l_id).Importe, l_carritos.DameCarrito("G1", "E1", l_id).Imp_portes, l_carritos.DameCarrito("G1", "E1", l_id).Desc_pon));
    }

    [Fact]
    public void Confirmar_el_carrito_crea_un_pedido_de_venta_y_lo_vacia()
    {
        var l_id = Peticiones.Cliente.Email;
        var l_peticion = Peticiones.Abre(Peticiones.Cliente);
        var l_carritos = l_peticion.GetRequiredService<IRepositorioDeCarritos>();
        var l_articulos = l_peticion.GetRequiredService<IRepositorioDeArticulos>();
        // Units sold of A001 are read first so the rise can be checked against the seeded cart's
        // 10 units.
        var l_vendidas = l_articulos.DameArticulo("G1", "E1", "A001", 1001, null, "I").Cantidadvendida;

        var l_pedido = l_carritos.ConfirmaCarrito("G1", "E1", l_id, "Entregar por la mañana", "2");

        Assert.Equal($"PV/{l_pedido.Doc_srv}", l_pedido.Ref_externa);
        Assert.Empty(l_carritos.DameListaItems("G1", "E1", l_id, Condicion.Crea("()"), null!, null, null));
        Assert.Equal(l_vendidas + 10, l_articulos.DameArticulo("G1", "E1", "A001", 1001, null, "I").Cantidadvendida);

        var l_pedidos = l_peticion.GetRequiredService<IRepositorioDePedidosVenta>();
        var l_ficha = l_pedidos.DameFichaPedido("G1", "E1", "PV", l_pedido.Doc_srv);
        Assert.Equal((1001, "Entregar por la mañana", 22.20m), (l_ficha.Ggclipr_cod, l_ficha.Comentario, l_ficha.Importe_lineas));
        Assert.Equal([("A001", 10m), ("A004", 2m)], l_pedidos.DameListaLineas("G1", "E1", "PV", l_pedido.Doc_srv, Condicion.Crea("()"), null!, null, null).Select(l => (l.Gaart_cod!, l.C_uni1)));
        // With the cart now empty, a second confirmation throws InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => l_carritos.ConfirmaCarrito("G1", "E1", l_id, "Otra vez", "2"));
    }

    [Fact]
    public void El_carrito_de_un_agente_deja_el_del_cliente_y_no_se_confirma()
    {
        // Both requests are opened on this one host, and the client's cart is read only after the
        // agent's request is disposed.
        var l_anfitrion = Anfitrion.Compone();
        var l_id = Peticiones.Agente.Email;
        using (var l_peticion = l_anfitrion.Peticion(Peticiones.Agente))
        {
            var l_carritos = l_peticion.ServiceProvider.GetRequiredService<IRepositorioDeCarritos>();
            Assert.Empty(l_carritos.DameListaItems("G1", "E1", l_id, Condicion.Crea("()"), null!, null, null));
            // Emptying a cart that is already empty does not throw.
            l_carritos.VaciaCarrito("G1", "E1", l_id);
            l_carritos.CreaCarrito("G1", "E1", l_id, "A001", 1);
            // The agent's cart holds a line, yet confirming it throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => l_carritos.ConfirmaCarrito("G1", "E1", l_id, "", "2"));
        }
        using var l_cliente = l_anfitrion.Peticion(Peticiones.Cliente);
        Assert.Equal([1, 2], l_cliente.ServiceProvider.GetRequiredService<IRepositorioDeCarritos>()
            .DameListaItems("G1", "E1", Peticiones.Cliente.Email, Condicion.Crea("()"), new Ordenacion("n_item"), null, null).Select(i => i.N_item));
    }
}
