/*
 * Exercises the sales-order repository against seeded data, getting it through Peticiones for an
 * administrator, a customer or an agent, which changes which orders are listed and allowed. Tests
 * cover order lists, records and computed totals, creation, JSON Patch updates, deletion, copying,
 * lines, addresses, discounts and surcharges, plus permission checks and field validations. Tests
 * that patch or delete order 1 sit beside tests that read its seeded values, so each relies on
 * starting from the same data.
 */
using System.Text.Json;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Filtros;
using Dalrazo.Jsons.Modelos;
using Dalrazo.Utilidades;
using Microsoft.Extensions.DependencyInjection;
using S = Dalrazo.Api.Abstracciones.B2B.Repositorios.IRepositorioDePedidosVenta;
using T = Dalrazo.Api.Abstracciones.B2B.CasosDeUso.PedidosVenta.IDireccionesPedidosVentaCrea;
using PI = Dalrazo.Api.Abstracciones.B2B.CasosDeUso.PedidosVenta.IValidacionesActualizaLineaPedidoVenta;
using CL = Dalrazo.Api.Abstracciones.B2B.CasosDeUso.PedidosVenta.IValidacionesCreaLineaPedidoVenta;
using RC = Dalrazo.Api.Abstracciones.B2B.CasosDeUso.PedidosVenta.IPedidosVentaCopia;

namespace Dalrazo.Pruebas;

public class PruebasDePedidosVenta
{
    /// <summary>
    /// The empty condition "()" applies no filter, while DeTipoPV keeps only orders of type PV.
    /// </summary>
    private static readonly Condicion Todo = Condicion.Crea("()");
    private static readonly Condicion DeTipoPV = Condicion.Crea("(ggpedtip_cod:'PV')");
    private static readonly Ordenacion PorNumero = new("n_pedido");

    /// <summary>
    /// With no user the repository is the one these tests treat as the administrator's and sees
    /// every order; Cliente and Agente narrow what is listed and allowed.
    /// </summary>
    private static S Pedidos(Dalrazo.Api.Abstracciones.B2B.Modelos.UsuarioDePeticion? p_usuario = null)
        => Peticiones.Repositorio<S>(p_usuario);

    /// <summary>
    /// Builds one JSON Patch operation; the value is serialized to a JsonElement, and a null value
    /// stays null, as a remove operation needs.
    /// </summary>
    private static JsonPatchOperacion Op(string p_op, string p_path, object? p_valor = null)
        => new(p_op, p_path, p_valor is null ? null : JsonSerializer.SerializeToElement(p_valor));

    [Fact]
    public void Lista_paginada_del_usuario_y_ficha_con_importes()
    {
        var l_admin = Pedidos();
        // Page 2 at 2 per page over PV orders sorted by number skips orders 1 and 2 and returns 3
        // and 4; the page reports the requested number and size.
        var l_pagina = l_admin.DameListaPedidos("G1", "E1", DeTipoPV, PorNumero, 2, 2);
        Assert.Equal([3, 4], l_pagina.Elementos.Select(p => p.N_pedido));
        Assert.Equal((2, 2), (l_pagina.Pagina, l_pagina.ElementosPorPagina));

        // The customer user sees only orders of its own customer, 1001, and the agent only PV
        // orders 1 to 3.
        Assert.All(Pedidos(Peticiones.Cliente).DameListaPedidos("G1", "E1", Todo, PorNumero, null, null).Elementos, p => Assert.Equal(1001, p.Ggclipr_cod));
        var l_agente = Pedidos(Peticiones.Agente).DameListaPedidos("G1", "E1", DeTipoPV, PorNumero, null, null).Elementos;
        Assert.Equal([1, 2, 3], l_agente.Select(p => p.N_pedido));

        // The record joins each code to its description: order type, customer, agent, state and
        // currency.
        var l_ficha = l_admin.DameFichaPedido("G1", "E1", "PV", 1);
        Assert.Equal(("Pedido de venta", "Ferretería Norte", "Luis Pardo", "Pendiente", "Euro"),
            (l_ficha.Ggpedtip_des, l_ficha.Ggclipr_nom, l_ficha.Gvagente_des, l_ficha.Ggestado_des, l_ficha.Monedas_des));
        Assert.Equal((new DateTime(2026, 2, 2), "REF-P1", "NOR"), (l_ficha.F_ped, l_ficha.Su_ref_ped, l_ficha.Clasifcli1));
        // Amounts trace as 29.40 of lines, less a 2% discount of 0.59, plus a 1% surcharge of 0.29
        // on 28.81, plus 6.11 (21% of 29.10), giving 35.21.
        Assert.Equal((29.40m, 0.59m, 0.29m, 6.11m, 35.21m),
            (l_ficha.Importe_lineas, l_ficha.Importe_dto, l_ficha.Importe_rec, l_ficha.Importe_impu, l_ficha.Importe_total));
        // A missing order number yields null rather than an exception.
        Assert.Null(l_admin.DameFichaPedido("G1", "E1", "PV", 99));
        // Opening the request with the en-GB culture returns the state description in English.
        Assert.Equal("Pending", Peticiones.Abre(null, "en-GB").GetRequiredService<S>().DameFichaPedido("G1", "E1", "PV", 1).Ggestado_des);
    }

    [Fact]
    public void Los_pedidos_de_una_oferta_aceptada_y_de_un_carrito_salen_en_la_lista()
    {
        // Both confirmations run through the same customer request, so the new orders belong to
        // customer 1001 and show in its list.
        var l_peticion = Peticiones.Abre(Peticiones.Cliente);
        var l_oferta = l_peticion.GetRequiredService<IRepositorioDeOfertasVenta>().ConfirmaOferta("G1", "E1", "OF", 1, 2, "2", null);
        var l_carrito = l_peticion.GetRequiredService<IRepositorioDeCarritos>().ConfirmaCarrito("G1", "E1", Peticiones.Cliente.Email, "Del carrito", "2");
        var l_pedidos = l_peticion.GetRequiredService<S>();
        var l_numeros = l_pedidos.DameListaPedidos("G1", "E1", Todo, PorNumero, null, null).Elementos.Select(p => (p.Ggpedtip_cod, p.N_pedido));
        Assert.Contains((l_oferta.Ggpedven_tip, l_oferta.N_pedido), l_numeros);
        // The cart confirmation reports its new order number in Doc_srv, and that order is looked
        // up as type PV.
        Assert.Contains(("PV", l_carrito.Doc_srv), l_numeros);

        foreach (var (l_tipo, l_numero) in new[] { (l_oferta.Ggpedven_tip, l_oferta.N_pedido), ("PV", l_carrito.Doc_srv) })
        {
            var l_pedido = l_pedidos.DameFichaPedido("G1", "E1", l_tipo, l_numero);
            var l_lineas = l_pedidos.DameListaLineas("G1", "E1", l_tipo, l_numero, Todo, null!, null, null).ToArray();
            Assert.NotEmpty(l_lineas);
            // Each new order is dated today, and its line total equals the sum of its line
            // amounts.
            Assert.Equal((1001, DateTime.Today, l_lineas.Sum(l => l.Importe)), (l_pedido.Ggclipr_cod, l_pedido.F_ped, l_pedido.Importe_lineas));
        }
    }

    [Fact]
    public void Carga_inicial_y_crea_pedido_con_direcciones_y_lineas()
    {
        var l_pedidos = Pedidos();
        // Initial values for customer 1001 give type PV, shipping address 2, billing address 1,
        // state P, euros and today's date; an unknown customer gives null.
        var l_inicial = l_pedidos.CargaInicial("G1", "E1", 1001);
        Assert.Equal(("PV", "Ferretería Norte", "2", "1", "P", "EUR", DateTime.Today),
            (l_inicial.Ggpedtip_cod, l_inicial.Ggclipr_des, l_inicial.RSocdir_env, l_inicial.RSocdir_fac, l_inicial.Ggestado_cod, l_inicial.Monedas_cod, l_inicial.F_ped));
        Assert.Null(l_pedidos.CargaInicial("G1", "E1", 9999));

        // The new order is expected to take the highest existing PV number plus one.
        var l_siguiente = l_pedidos.DameListaPedidos("G1", "E1", DeTipoPV, null!, null, null).Elementos.Max(p => p.N_pedido) + 1;
        // The shipping address only names stored address 2, whose street then appears on the
        // order; the billing address is given in full and is stored as address 3.
        var l_envio = new S.PedidoDireccion("2", null, null, null, null, null, null, null, null, null, null);
        var l_factura = new S.PedidoDireccion(null, "Oficina", "Gran Vía 5", "28079", "Madrid", "28013", "28", "ES", "915555555", (Email)"ofi@norte.es", null);
        var l_pedido = l_pedidos.CreaPedido("G1", "E1", "PV", 1001, new DateTime(2026, 3, 1), "P", "AGE", "S", "Sra. Ruiz", "R-NUEVO", "Nuevo", l_envio, l_factura,
            [new("A001", null!, "CEN", 3, null, null, null, null!), new("A004", "Destornillador", "NOR", 2, 5, 10, new DateTime(2026, 3, 9), "Oferta")]);

        // Lines total 3 × 1.20 = 3.60 plus 2 × 5 = 10 less 10% = 9.00, so 12.60; adding 2.65 (21%)
        // gives 15.25.
        Assert.Equal((l_siguiente, 1001, 10, "R-NUEVO", 12.60m), (l_pedido.N_pedido, l_pedido.Ggclipr_cod, l_pedido.Gvagente_cod, l_pedido.Su_ref_ped, l_pedido.Importe_lineas));
        Assert.Equal((2.65m, 15.25m), (l_pedido.Importe_impu, l_pedido.Importe_total));
        var l_lineas = l_pedidos.DameListaLineas("G1", "E1", "PV", l_pedido.N_pedido, Todo, new Ordenacion("n_lin"), null, null).ToArray();
        // The first line had no price, date or description, so it takes the article's price 1.2,
        // its description and the order date, while the second keeps what it was given.
        Assert.Equal([(1, 1.2m, new DateTime(2026, 3, 1), "Cable eléctrico 2,5 mm"), (2, 5m, new DateTime(2026, 3, 9), "Destornillador")],
            l_lineas.Select(l => (l.N_lin, l.Pr_precio, l.F_entrprev, l.Descrip)));
        var l_direcciones = l_pedidos.DameListaDirecciones("G1", "E1", "PV", l_pedido.N_pedido, Todo, new Ordenacion("tipo"), null, null).ToArray();
        Assert.Equal([("ENV", "Polígono Sur 8"), ("FAC", "Gran Vía 5")], l_direcciones.Select(d => (d.Tipo, d.Dir)));
        Assert.Equal("3", l_direcciones[1].RSocdir_cod);
    }

    [Fact]
    public void Actualiza_solo_los_campos_del_parche_y_borra_el_pedido()
    {
        var l_pedidos = Pedidos();
        // Operations apply in order: the test on /atte must match the stored value before the
        // replace, and remove clears the customer reference.
        l_pedidos.ActualizaPedido("G1", "E1", "PV", 1, [Op("test", "/atte", "Sr. García"), Op("replace", "/atte", "Sra. Gil"),
            Op("replace", "/ggestado_cod", "A"), Op("remove", "/su_ref_ped")]);
        var l_ficha = l_pedidos.DameFichaPedido("G1", "E1", "PV", 1);
        // Fields outside the patch, such as Portpag and Comentario, keep their stored values, and
        // the state description follows the new code.
        Assert.Equal(("Sra. Gil", "A", "Aceptado", null, "S", "Entregar por la mañana"),
            (l_ficha.Atte, l_ficha.Ggestado_cod, l_ficha.Ggestado_des, l_ficha.Su_ref_ped, l_ficha.Portpag, l_ficha.Comentario));

        // Deleting the order also deletes its lines and addresses, as the two empty lists show.
        l_pedidos.BorraPedido("G1", "E1", "PV", 1);
        Assert.Null(l_pedidos.DameFichaPedido("G1", "E1", "PV", 1));
        Assert.Empty(l_pedidos.DameListaLineas("G1", "E1", "PV", 1, Todo, null!, null, null));
        Assert.Empty(l_pedidos.DameListaDirecciones("G1", "E1", "PV", 1, Todo, null!, null, null));
    }

    [Fact]
    public void Verifica_pedido_segun_codigo_y_permiso()
    {
        var l_cliente = Pedidos(Peticiones.Cliente);
        (int, S.VerificacionPedido, S.VerificacionPedido)[] l_esperados =
        [
            (1, S.VerificacionPedido.Permitido, S.VerificacionPedido.Permitido),                 // 0: own and open
            (4, S.VerificacionPedido.SinAcceso, S.VerificacionPedido.SinAcceso),                 // 1: another customer's
            (99, S.VerificacionPedido.SinAcceso, S.VerificacionPedido.SinAcceso),                // 1: missing
            (2, S.VerificacionPedido.SoloDatosVisibles, S.VerificacionPedido.SoloDatosVisibles), // 2: another user's
            (3, S.VerificacionPedido.Permitido, S.VerificacionPedido.SinAcceso)                  // 3: closed
        ];
        // Each order is checked for both read and write access; only closed order 3 gives
        // different answers, readable but not writable.
        foreach (var (l_numero, l_lectura, l_escritura) in l_esperados)
            Assert.Equal((l_lectura, l_escritura), (l_cliente.Verificapedido("G1", "E1", "PV", l_numero, S.Permite.SoloLectura),
                l_cliente.Verificapedido("G1", "E1", "PV", l_numero, S.Permite.Escritura)));
        // An undefined Permite value is rejected with NotSupportedException.
        Assert.Throws<NotSupportedException>(() => l_cliente.Verificapedido("G1", "E1", "PV", 1, (S.Permite)9));
    }

    [Fact]
    public void Copia_recalculando_o_fijando_precios()
    {
        var l_pedidos = Pedidos();
        // Copying to customer 1002 with recalculation takes that customer's agent 11 and new
        // prices totalling 26.00, and the copy starts in state P.
        var l_recalculada = l_pedidos.CopiaPedido("G1", "E1", "PV", 1, 1002, new DateTime(2026, 3, 5), RC.RecalculaPreciosYDescuentos.SiRecalcula);
        var l_fijada = l_pedidos.CopiaPedido("G1", "E1", "PV", 1, 1001, new DateTime(2026, 3, 6), RC.RecalculaPreciosYDescuentos.NoRecalcula);

        Assert.Equal((1002, 11, new DateTime(2026, 3, 5), "P", 26.00m), (l_recalculada.Ggclipr_cod, l_recalculada.Gvagente_cod, l_recalculada.F_ped, l_recalculada.Ggestado_cod, l_recalculada.Importe_lineas));
        // Without recalculation the copy keeps the source amounts 29.40, 6.11 and 35.21.
        Assert.Equal((29.40m, 6.11m, 35.21m), (l_fijada.Importe_lineas, l_fijada.Importe_impu, l_fijada.Importe_total));
        // The two copies get consecutive numbers.
        Assert.Equal(l_recalculada.N_pedido + 1, l_fijada.N_pedido);
        Assert.Throws<NotSupportedException>(() => l_pedidos.CopiaPedido("G1", "E1", "PV", 1, 1001, DateTime.Today, (RC.RecalculaPreciosYDescuentos)9));
        // Each line of the copy made without recalculation has C_serv1 0 and a delivery date equal
        // to the copy's date.
        Assert.All(l_pedidos.DameListaLineas("G1", "E1", "PV", l_fijada.N_pedido, Todo, null!, null, null), l => Assert.Equal((0m, new DateTime(2026, 3, 6)), (l.C_serv1, l.F_entrprev)));
    }

    [Fact]
    public void Lineas_lista_ficha_alta_cambio_baja_y_verificacion()
    {
        var l_pedidos = Pedidos();
        var l_lineas = l_pedidos.DameListaLineas("G1", "E1", "PV", 1, Todo, new Ordenacion("n_lin"), null, null).ToArray();
        Assert.Equal([("Central", 15.00m, "S", (DateTime?)null), ("Central", 14.40m, "N", new DateTime(2030, 3, 1))],
            l_lineas.Select(l => (l.Gaalmnom_des, l.Importe, l.Disponibilidad, l.F_disponible)));
        Assert.Equal(("Bombilla LED 10 W", "UD", 1m, "Euro"), (l_lineas[1].Gaart_des, l_lineas[1].Gaunitip_uni1, l_lineas[1].C_serv1, l_lineas[1].Monedas_des));

        // A new line with no price takes the article's price 4.8, keeps discount 5 and defaults
        // its delivery date to the order date; it gets the next number, 3.
        var l_n_lin = l_pedidos.CreaLinea("G1", "E1", "PV", 1, "A003", null!, "NOR", 2, null, 5, null, null!);
        Assert.Equal((3, 4.8m, 5m, new DateTime(2026, 2, 2)), (l_n_lin, l_pedidos.DameFichaLinea("G1", "E1", "PV", 1, 3).Pr_precio,
            l_pedidos.DameFichaLinea("G1", "E1", "PV", 1, 3).Pj_dtomed, l_pedidos.DameFichaLinea("G1", "E1", "PV", 1, 3).F_entrprev));
        // Raising the quantity from 2 to 5 recomputes the amount: 5 × 4.8 = 24, less 5%, gives
        // 22.80.
        l_pedidos.ActualizaLinea("G1", "E1", "PV", 1, 3, [Op("test", "/c_uni1", 2), Op("replace", "/c_uni1", 5), Op("replace", "/obser", "no leído")]);
        var l_linea = l_pedidos.DameFichaLinea("G1", "E1", "PV", 1, 3);
        Assert.Equal((5m, 4.8m, 22.80m, null), (l_linea.C_uni1, l_linea.Pr_precio, l_linea.Importe, l_linea.Obser));
        l_pedidos.BorraLinea("G1", "E1", "PV", 1, 3);
        Assert.Null(l_pedidos.DameFichaLinea("G1", "E1", "PV", 1, 3));

        var l_cliente = Pedidos(Peticiones.Cliente);
        Assert.Equal(S.VerificacionPedido.Permitido, l_cliente.VerificaLinea("G1", "E1", "PV", 1, 1, S.Permite.Escritura));
        Assert.Equal(S.VerificacionPedido.SinAcceso, l_cliente.VerificaLinea("G1", "E1", "PV", 1, 9, S.Permite.SoloLectura));
        Assert.Equal(S.VerificacionPedido.SinAcceso, l_cliente.VerificaLinea("G1", "E1", "PV", 3, 1, S.Permite.Escritura));
        Assert.Equal(S.VerificacionPedido.Permitido, l_cliente.VerificaLinea("G1", "E1", "PV", 3, 1, S.Permite.SoloLectura));
    }

    [Fact]
    public void Validacion_de_linea_nueva_y_existente_por_campo()
    {
        var l_pedidos = Pedidos();
        // Validating the article field of a new line returns price 6 and the description with no
        // error; an unknown article, quantity 0 and a delivery date earlier than the order date
        // give errors, and the given price for A002 only a warning.
        var l_articulo = l_pedidos.DameLineaValidacion("G1", "E1", "PV", 1, CL.Campo.Gaart_cod, "A004", null!, null, 2, 9);
        Assert.Equal((null, 6m, "Destornillador plano"), (l_articulo.msgError, l_articulo.pr_precio, l_articulo.descrip));
        Assert.NotNull(l_pedidos.DameLineaValidacion("G1", "E1", "PV", 1, CL.Campo.Gaart_cod, "ZZZ", null!, null, 2, 9).msgError);
        Assert.NotNull(l_pedidos.DameLineaValidacion("G1", "E1", "PV", 1, CL.Campo.C_uni1, "A001", null!, null, 0, 1.2m).msgError);
        Assert.NotNull(l_pedidos.DameLineaValidacion("G1", "E1", "PV", 1, CL.Campo.Pr_precio, "A002", null!, null, 1, 1).msgWarning);
        Assert.NotNull(l_pedidos.DameLineaValidacion("G1", "E1", "PV", 1, CL.Campo.F_entrprev, "A001", null!, new DateTime(2026, 1, 1), 1, 1.2m).msgError);

        var l_existente = l_pedidos.ActualizaLineaValidacion("G1", "E1", "PV", 1, 2, PI.Campo.Pr_precio, null!, null!, null, null, null);
        Assert.Equal((2, null, 4m, 4m, new DateTime(2026, 2, 9), "Precio pactado"),
            (l_existente.n_lin, l_existente.msgWarning, l_existente.c_uni1, l_existente.pr_precio, l_existente.F_entrPrev, l_existente.motivo));
        // Validating the article field instead yields 3.5 rather than the stored 4; a negative
        // quantity is an error, and the stored date passes.
        Assert.Equal(3.5m, l_pedidos.ActualizaLineaValidacion("G1", "E1", "PV", 1, 2, PI.Campo.Gaart_cod, null!, null!, null, null, null).pr_precio);
        Assert.NotNull(l_pedidos.ActualizaLineaValidacion("G1", "E1", "PV", 1, 2, PI.Campo.C_uni1, null!, null!, null, -1, null).msgError);
        Assert.Null(l_pedidos.ActualizaLineaValidacion("G1", "E1", "PV", 1, 2, PI.Campo.F_entrprev, null!, null!, null, null, null).msgError);
    }

    [Fact]
    public void Direcciones_lista_ficha_alta_cambio_y_existencia()
    {
        var l_pedidos = Pedidos();
        Assert.Equal(["ENV", "FAC"], l_pedidos.DameListaDirecciones("G1", "E1", "PV", 1, Todo, new Ordenacion("tipo"), null, null).Select(d => d.Tipo));
        var l_envio = l_pedidos.DameFichaDeDireccion("G1", "E1", "PV", 1, "ENV");
        Assert.Equal(("Polígono Sur 8", "Madrid", "España"), (l_envio.Dir, l_envio.Provi_nom, l_envio.Paises_nom));
        // VerifExisteDir answers SoloDatosVisibles when the order already has an address of that
        // type and Permitido when it has none, as order 4 before and after creation shows.
        Assert.Equal(S.VerificacionPedido.SoloDatosVisibles, l_pedidos.VerifExisteDir("G1", "E1", "PV", 1, T.Tipo.ENV));

        Assert.Equal(S.VerificacionPedido.Permitido, l_pedidos.VerifExisteDir("G1", "E1", "PV", 4, T.Tipo.ENV));
        Assert.False(string.IsNullOrEmpty(l_pedidos.CreaDireccion("G1", "E1", "PV", 4, T.Tipo.ENV, "Obra", "Calle Colón 4", "46001", "46250", "Valencia", "46", "ES",
            "960000000", (Email)"obra@levante.es", null!)));
        Assert.Equal(S.VerificacionPedido.SoloDatosVisibles, l_pedidos.VerifExisteDir("G1", "E1", "PV", 4, T.Tipo.ENV));

        // The test on /telefono passes because the replace changed only /dir; fields outside the
        // patch keep their values.
        l_pedidos.ActualizaDireccion("G1", "E1", "PV", 4, "ENV", [Op("test", "/dir", "Calle Colón 4"), Op("replace", "/dir", "Calle Colón 6"), Op("test", "/telefono", "960000000")]);
        var l_direccion = l_pedidos.DameFichaDeDireccion("G1", "E1", "PV", 4, "ENV");
        Assert.Equal(("Calle Colón 6", "960000000", "Valencia", "obra@levante.es"), (l_direccion.Dir, l_direccion.Telefono, l_direccion.Provi_nom, l_direccion.Email));
    }

    [Fact]
    public void Descuentos_y_recargos_del_pie()
    {
        var l_pedidos = Pedidos();
        var l_descuento = Assert.Single(l_pedidos.DameListaDescuentos("G1", "E1", "PV", 1, Todo, null!, null, null));
        // Pronto pago takes 2% of 29.40, which is 0.588, rounded to 0.59.
        Assert.Equal(("PP", "Pronto pago", 29.40m, 2m, 0.59m, "EUR"), (l_descuento.GGdtotip_cod, l_descuento.GGdtotip_des, l_descuento.Base, l_descuento.Pj_dto, l_descuento.Importe, l_descuento.Monedas_cod));
        var l_recargo = Assert.Single(l_pedidos.DameListaRegargos("G1", "E1", "PV", 1, Todo, null!, null, null));
        // The surcharge base is the lines less the discount, 29.40 − 0.59 = 28.81, and 1% of it
        // rounds to 0.29.
        Assert.Equal(("COM", 28.81m, 1m, 0.29m), (l_recargo.GGdtotip_cod, l_recargo.Base, l_recargo.Pj_dto, l_recargo.Importe));
        // Order 4 has no discounts, so its list is empty.
        Assert.Empty(l_pedidos.DameListaDescuentos("G1", "E1", "PV", 4, Todo, null!, null, null));
    }
}
