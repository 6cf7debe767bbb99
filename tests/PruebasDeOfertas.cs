/*
 * Tests the sales quote repository end to end on the seed described below. The listing depends on
 * the caller (customer, agent or default). A quote sheet is checked with its computed amounts.
 * Tests create, patch and delete quotes, revisions, chapters, lines and addresses, and check how
 * each change moves the line and quote totals. They cover the Verifica* checks, which return a
 * `VerificacionOferta` and can be chained by passing one check to another. They also cover line
 * validation for a changed field, footer discounts and surcharges, and confirmation into a sales
 * order or rejection with a reason.
 */
using System.Text.Json;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Filtros;
using Dalrazo.Jsons.Modelos;
using Dalrazo.Utilidades;
using Microsoft.Extensions.DependencyInjection;
using static Dalrazo.Api.Abstracciones.B2B.Repositorios.IRepositorioDeOfertasVenta;
using L = Dalrazo.Api.Abstracciones.B2B.CasosDeUso.OfertasVenta;

namespace Dalrazo.Pruebas;

/// <summary>
/// Sales quotes on the seed: OF/1 of customer 1001 has revisions 1 and 2; revision 2 has chapters 1
/// (lines 120 + 43.20) and 2 (line 70), addresses ENV and FAC, a 5 % discount and a 1 % surcharge.
/// </summary>
public class PruebasDeOfertas
{
    /// <summary>
    /// The group and company every test here uses unless it passes another company.
    /// </summary>
    private const string G = "G1", E = "E1";

    /// <summary>
    /// A null value builds the operation without a value, as a "remove" needs; any other value is
    /// serialized to a JsonElement.
    /// </summary>
    private static JsonPatchOperacion Op(string p_op, string p_path, object? p_valor = null)
        => new(p_op, p_path, p_valor is null ? null : JsonSerializer.SerializeToElement(p_valor));

    [Fact]
    public void Lista_de_ofertas_paginada_y_del_usuario_y_ficha_con_importes()
    {
        var l_cliente = Peticiones.Repositorio<IRepositorioDeOfertasVenta>(Peticiones.Cliente).DameListaOfertas(G, E, Condicion.Crea("()"), new Ordenacion("n_ofe"), 1, 10);
        // The customer sees one row per revision: quote 1 twice (revisions 1 and 2) and quote 2
        // once.
        Assert.Equal([(1, 1), (1, 2), (2, 1)], l_cliente.Elementos.Select(r => (r.N_ofe, r.N_revision)));
        var l_agente = Peticiones.Repositorio<IRepositorioDeOfertasVenta>(Peticiones.Agente).DameListaOfertas(G, E, Condicion.Crea("()"), new Ordenacion("n_ofe"), 1, 10);
        // The agent sees a different set, with quote 3 added after quotes 1 and 2.
        Assert.Equal([1, 1, 2, 3], l_agente.Elementos.Select(r => r.N_ofe));

        var l_ofertas = Peticiones.Repositorio<IRepositorioDeOfertasVenta>();
        var l_pagina = l_ofertas.DameListaOfertas(G, E, Condicion.Crea("()"), new Ordenacion("n_ofe"), 2, 2);
        // In the default listing, page 2 of size 2 is its third and fourth rows, which are quotes
        // 2 and 3.
        Assert.Equal([2, 3], l_pagina.Elementos.Select(r => r.N_ofe));
        Assert.Equal((2, 2), (l_pagina.Pagina, l_pagina.ElementosPorPagina));

        var l_ficha = l_ofertas.DameFichaOferta(G, E, "OF", 1, 2)!;
        Assert.Equal((233.2m, 11.66m, 2.22m, 46.99m, 270.75m), (l_ficha.Importe_lineas, l_ficha.Importe_dto, l_ficha.Importe_rec, l_ficha.Importe_impuesto, l_ficha.Importe_total));
        Assert.Equal(("Oferta", "Ferretería Norte", "Luis Pardo", "Pendiente", "Ferretería Norte SL", "Euro", "N"),
            (l_ficha.Ggofetip_des, l_ficha.Ggclipr_nom, l_ficha.Gvagente_des, l_ficha.Ggestado_des, l_ficha.Rsocial_nom, l_ficha.Monedas_des, l_ficha.Hist_sn));
        // Revision 1 is marked historic ("S") and has only the 120 line.
        Assert.Equal(("S", 120m), (l_ofertas.DameFichaOferta(G, E, "OF", 1, 1)!.Hist_sn, l_ofertas.DameFichaOferta(G, E, "OF", 1, 1)!.Importe_lineas));
    }

    [Fact]
    public void Crea_actualiza_y_borra_una_oferta()
    {
        var l_ofertas = Peticiones.Repositorio<IRepositorioDeOfertasVenta>(Peticiones.Cliente);
        var l_nueva = l_ofertas.CreaOferta(G, E, "OF", 1001, new DateTime(2026, 3, 1), null, "MI-REF", "nota",
            [new("Cap A", [new("A001", null, "CEN", 10, null, null, null, null), new("A004", "Destornillador", null, 2, 5, 10, new DateTime(2026, 3, 10), "M")])]);
        // The new quote gets number 5 as revision 1, in state P and with agent 10. Its lines come
        // to 10 × 1.2 = 12 plus 2 × 5 less 10 % = 9, so 21.
        Assert.Equal((5, 1, 21m, "P", "MI-REF", 10), (l_nueva.N_ofe, l_nueva.N_revision, l_nueva.Importe_lineas, l_nueva.Ggestado_cod, l_nueva.Su_ref_ofe, l_nueva.Gvagente_cod));
        var l_lineas = l_ofertas.DameListaLineas(G, E, "OF", 5, 1, 1, Condicion.Crea("()"), new Ordenacion("n_lin"), null, null);
        // The first line was given no description or price, and reads back the article's
        // description and 1.2. With no date, it takes the quote date 2026-03-01, while the second
        // line keeps the date passed in.
        Assert.Equal([("Cable eléctrico 2,5 mm", 1.2m, new DateTime(2026, 3, 1)), ("Destornillador", 5m, new DateTime(2026, 3, 10))], l_lineas.Select(l => (l.Descrip, l.Pr_precio, l.F_entrprev)));
        // No address was passed, yet the new quote has ENV and FAC, both at "Calle Mayor 1".
        Assert.Equal([("ENV", "Calle Mayor 1"), ("FAC", "Calle Mayor 1")], l_ofertas.DameListaDeDirecciones(G, E, "OF", 5, 1, Condicion.Crea("()"), new Ordenacion("tipo"), null, null).Select(d => (d.Tipo, d.Dir)));

        // The "test" operation requires the current comment to be "Revisada", and the remove
        // operation clears /portpag. Su_ref_ofe and the state are not touched.
        l_ofertas.ActualizaOferta(G, E, "OF", 1, 2, [Op("test", "/comentario", "Revisada"), Op("replace", "/comentario", "Cambiada"), Op("remove", "/portpag")]);
        var l_cambiada = l_ofertas.DameFichaOferta(G, E, "OF", 1, 2)!;
        Assert.Equal(("Cambiada", null, "REF-O1", "P"), (l_cambiada.Comentario, l_cambiada.Portpag, l_cambiada.Su_ref_ofe, l_cambiada.Ggestado_cod));

        // Deleting by quote number takes revision 1 with it, and its chapters list comes back
        // empty.
        l_ofertas.BorraOferta(G, E, "OF", 5);
        Assert.Null(l_ofertas.DameFichaOferta(G, E, "OF", 5, 1));
        Assert.Empty(l_ofertas.DameListaCapitulos(G, E, "OF", 5, 1, Condicion.Crea("()"), null!, null, null));
    }

    [Fact]
    public void Revisiones_nuevas_borradas_copiadas_y_verificadas()
    {
        var l_ofertas = Peticiones.Repositorio<IRepositorioDeOfertasVenta>();
        var l_revision = l_ofertas.CreaRevision(G, E, "OF", 1, new DateTime(2026, 3, 5), Permite.NADA);
        // The new revision is number 3, dated 2026-03-05, current ("N"), and carries revision 2's
        // 233.2 of lines. Revision 2 then becomes historic.
        Assert.Equal((3, new DateTime(2026, 3, 5), "N", 233.2m), (l_revision.N_revision, l_revision.F_ofe, l_revision.Hist_sn, l_revision.Importe_lineas));
        Assert.Equal("S", l_ofertas.DameFichaOferta(G, E, "OF", 1, 2)!.Hist_sn);
        // Revision 2, now historic, is blocked with Permite.NADA and accepted with SOLO_SER_LIDER.
        Assert.Equal(VerificacionOferta.BLOQUEADO, l_ofertas.VerificaRevision(G, E, "OF", 1, 2, Permite.NADA));
        Assert.Equal(VerificacionOferta.ACEPTABLE, l_ofertas.VerificaRevision(G, E, "OF", 1, 2, Permite.SOLO_SER_LIDER));
        Assert.Equal(VerificacionOferta.ACEPTABLE, l_ofertas.VerificaUltimaRevision(G, E, "OF", 1, 3, Permite.NADA));
        // VerificaUltimaRevision accepts 3 but blocks 2 even with SOLO_SER_LIDER, where
        // VerificaRevision accepted it.
        Assert.Equal(VerificacionOferta.BLOQUEADO, l_ofertas.VerificaUltimaRevision(G, E, "OF", 1, 2, Permite.SOLO_SER_LIDER));

        l_ofertas.BorraRevision(G, E, "OF", 1, 3);
        Assert.Null(l_ofertas.DameFichaOferta(G, E, "OF", 1, 3));
        // Deleting revision 3 sets revision 2 back to current ("N").
        Assert.Equal("N", l_ofertas.DameFichaOferta(G, E, "OF", 1, 2)!.Hist_sn);

        var l_recalculada = l_ofertas.CopiaOferta(G, E, "OF", 1, 2, 1002, new DateTime(2026, 3, 6), L.IRevisionesOfertaVentaCopia.RecalculaPreciosYDescuentos.RECALCULA);
        // The copy for customer 1002 with RECALCULA becomes quote 5, revision 1, with that
        // customer's name, agent 11, and lines repriced to 238.
        Assert.Equal((5, 1, 1002, "Construcciones Levante", 11, 238m), (l_recalculada.N_ofe, l_recalculada.N_revision, l_recalculada.Ggclipr_cod, l_recalculada.Ggclipr_nom, l_recalculada.Gvagente_cod, l_recalculada.Importe_lineas));
        var l_mantenida = l_ofertas.CopiaOferta(G, E, "OF", 1, 2, 1002, new DateTime(2026, 3, 6), L.IRevisionesOfertaVentaCopia.RecalculaPreciosYDescuentos.MANTIENE);
        // With MANTIENE the next copy becomes quote 6, keeps the original 233.2 and takes the new
        // date.
        Assert.Equal((6, 233.2m, new DateTime(2026, 3, 6)), (l_mantenida.N_ofe, l_mantenida.Importe_lineas, l_mantenida.F_ofe));
    }

    [Fact]
    public void Capitulos_listados_creados_cambiados_borrados_y_verificados()
    {
        var l_ofertas = Peticiones.Repositorio<IRepositorioDeOfertasVenta>();
        // Chapter 1 totals 120 + 43.2 = 163.2.
        Assert.Equal([new CapituloDeOferta(1, "Instalación", 163.2m), new CapituloDeOferta(2, "Iluminación", 70m)],
            l_ofertas.DameListaCapitulos(G, E, "OF", 1, 2, Condicion.Crea("()"), new Ordenacion("capitulo"), null, null));
        Assert.Equal("Iluminación", l_ofertas.DameFichaCapitulo(G, E, "OF", 1, 2, 2)!.Descrip);

        // The new chapter takes the next number, 3, and starts at a total of 0.
        Assert.Equal(3, l_ofertas.CreaCapitulo(G, E, "OF", 1, 2, "Extra"));
        l_ofertas.ActualizaCapitulo(G, E, "OF", 1, 2, 3, [Op("replace", "/descrip", "Otro")]);
        Assert.Equal(new CapituloDeOferta(3, "Otro", 0m), l_ofertas.DameFichaCapitulo(G, E, "OF", 1, 2, 3));

        l_ofertas.BorraCapitulo(G, E, "OF", 1, 2, 1);
        // Deleting chapter 1 does not renumber the rest, so chapters 2 and 3 remain.
        Assert.Equal([2, 3], l_ofertas.DameListaCapitulos(G, E, "OF", 1, 2, Condicion.Crea("()"), new Ordenacion("capitulo"), null, null).Select(c => c.Capitulo));
        // The quote's lines drop by chapter 1's 163.2: 233.2 − 163.2 = 70.
        Assert.Equal(70m, l_ofertas.DameFichaOferta(G, E, "OF", 1, 2)!.Importe_lineas);
        // VerificaCapitulo receives the revision check to run as a delegate. The deleted chapter 1
        // is blocked, while chapter 2 passes under VerificaUltimaRevision.
        Assert.Equal(VerificacionOferta.BLOQUEADO, l_ofertas.VerificaCapitulo(G, E, "OF", 1, 2, 1, Permite.NADA, l_ofertas.VerificaRevision));
        Assert.Equal(VerificacionOferta.ACEPTABLE, l_ofertas.VerificaCapitulo(G, E, "OF", 1, 2, 2, Permite.NADA, l_ofertas.VerificaUltimaRevision));
    }

    [Fact]
    public void Lineas_listadas_creadas_cambiadas_borradas_y_verificadas()
    {
        var l_ofertas = Peticiones.Repositorio<IRepositorioDeOfertasVenta>();
        var l_lineas = l_ofertas.DameListaLineas(G, E, "OF", 1, 2, 1, Condicion.Crea("()"), new Ordenacion("n_lin"), null, null);
        // Both lines of chapter 1 show availability "S" and the warehouse description "Central".
        Assert.Equal([(1, 120m, "S", "Central"), (2, 43.2m, "S", "Central")], l_lineas.Select(l => (l.N_lin, l.Importe, l.Disponibilidad, l.Gaalmnom_des)));
        var l_sin_existencias = l_ofertas.DameFichaLinea(G, E, "OF", 1, 2, 2, 3)!;
        Assert.Equal(("Bombilla LED 10 W", "N", new DateTime(2030, 3, 1), "UD"), (l_sin_existencias.Gaart_des, l_sin_existencias.Disponibilidad, l_sin_existencias.F_disponible, l_sin_existencias.Gaunitip_uni1));

        var l_n_lin = l_ofertas.CreaLinea(G, E, "OF", 1, 2, 2, "A004", null, null, 3, null, null, null, null);
        var l_creada = l_ofertas.DameFichaLinea(G, E, "OF", 1, 2, 2, l_n_lin)!;
        // The new line in chapter 2 is number 4. It takes the article's description and a price of
        // 6, so 3 × 6 = 18, with date 2026-02-01.
        Assert.Equal((4, "Destornillador plano", 6m, 18m, new DateTime(2026, 2, 1)), (l_n_lin, l_creada.Descrip, l_creada.Pr_precio, l_creada.Importe, l_creada.F_entrprev));
        l_ofertas.ActualizaLinea(G, E, "OF", 1, 2, 2, 4, [Op("test", "/c_uni1", 3), Op("replace", "/c_uni1", 4), Op("replace", "/pj_dtomed", 50)]);
        var l_cambiada = l_ofertas.DameFichaLinea(G, E, "OF", 1, 2, 2, 4)!;
        // The quantity goes from 3 to 4 with a 50 % discount: 4 × 6 = 24, halved to 12. The
        // description is unchanged.
        Assert.Equal((4m, 12m, "Destornillador plano"), (l_cambiada.C_uni1, l_cambiada.Importe, l_cambiada.Descrip));
        l_ofertas.BorraLinea(G, E, "OF", 1, 2, 2, 4);
        Assert.Null(l_ofertas.DameFichaLinea(G, E, "OF", 1, 2, 2, 4));

        Assert.Equal(VerificacionOferta.ACEPTABLE, l_ofertas.VerificaLinea(G, E, "OF", 1, 2, 2, 3, Permite.NADA, l_ofertas.VerificaRevision));
        Assert.Equal(VerificacionOferta.BLOQUEADO, l_ofertas.VerificaLinea(G, E, "OF", 1, 2, 2, 1, Permite.NADA, l_ofertas.VerificaRevision));
    }

    [Fact]
    public void Validacion_de_linea_para_cada_campo()
    {
        var l_ofertas = Peticiones.Repositorio<IRepositorioDeOfertasVenta>();
        // Validates a new line in chapter 1 of OF/1 revision 2 for article A003 with quantity 5
        // and 10 passed as price. The Campo argument names the field that changed, and the date is
        // optional.
        LineaDeValidacion Nueva(L.IValidacionesCreaLineaCapituloOfertaVenta.Campo p_campo, DateTime? p_fecha = null)
            => l_ofertas.DameLineaValidacion(G, E, "OF", 1, 2, 1, p_campo, "A003", null, p_fecha, 5, 10);

        // When the article is the changed field, its price of 4.8 replaces the 10 passed in,
        // giving 5 × 4.8 = 24 and the date 2026-02-01.
        Assert.Equal(new LineaDeValidacion(1, null, "Tubo PVC 32 mm", "Tubo PVC 32 mm", 5, 4.8m, new DateTime(2026, 2, 1), null, 24m),
            Nueva(L.IValidacionesCreaLineaCapituloOfertaVenta.Campo.Gaart_cod));
        // When the price is the changed field, the 10 stays. When the quantity is the changed
        // field, the amount is 5 × 10 = 50.
        Assert.Equal((10m, 50m), (Nueva(L.IValidacionesCreaLineaCapituloOfertaVenta.Campo.Pr_precio).Pr_precio, Nueva(L.IValidacionesCreaLineaCapituloOfertaVenta.Campo.C_uni1).Importe));
        var l_anterior = Nueva(L.IValidacionesCreaLineaCapituloOfertaVenta.Campo.F_entrprev, new DateTime(2026, 1, 1));
        Assert.Equal(new DateTime(2026, 2, 1), l_anterior.F_entrprev);
        Assert.NotNull(l_anterior.Obser);
        // A date of 2026-01-01, before 2026-02-01, is moved to 2026-02-01 and gets a note in
        // Obser. A later date, 2026-04-01, gets no note.
        Assert.Null(Nueva(L.IValidacionesCreaLineaCapituloOfertaVenta.Campo.F_entrprev, new DateTime(2026, 4, 1)).Obser);

        var l_cambio = l_ofertas.ActualizaLineaValidacion(G, E, "OF", 1, 2, 1, 2, L.IValidacionesActualizaLineaCapituloOfertaVenta.Campo.C_uni1, null, null, null, 20, null);
        Assert.Equal(new LineaDeValidacion(1, 2, "Tubo PVC 32 mm", "Tubo PVC 32 mm", 20, 4.8m, new DateTime(2026, 2, 15), null, 86.4m), l_cambio);
    }

    [Fact]
    public void Direcciones_listadas_creadas_cambiadas_y_verificadas()
    {
        var l_ofertas = Peticiones.Repositorio<IRepositorioDeOfertasVenta>();
        var l_direcciones = l_ofertas.DameListaDeDirecciones(G, E, "OF", 1, 2, Condicion.Crea("()"), new Ordenacion("tipo"), null, null).ToArray();
        // The two addresses differ in street, but both are in Madrid, España.
        Assert.Equal([("ENV", "Polígono Sur 8", "Madrid", "España"), ("FAC", "Calle Mayor 1", "Madrid", "España")], l_direcciones.Select(d => (d.Tipo, d.Dir, d.Provi_nom, d.Paises_nom)));
        Assert.Equal(((Email)"sede@ferreterianorte.es", "1"), (l_ofertas.DameFichaDeDireccion(G, E, "OF", 1, 2, "FAC")!.Email, l_ofertas.DameFichaDeDireccion(G, E, "OF", 1, 2, "FAC")!.Rsocdir_cod));
        // OF/1 already has an ENV address, so the check returns REQUIERE_SER_LIDER.
        Assert.Equal(VerificacionOferta.REQUIERE_SER_LIDER, l_ofertas.VerifExisteDir(G, E, "OF", 1, 2, L.IDireccionesOfertaVentaCrea.Tipo.ENV));

        Assert.Equal(VerificacionOferta.ACEPTABLE, l_ofertas.VerifExisteDir(G, E, "OF", 4, 1, L.IDireccionesOfertaVentaCrea.Tipo.ENV));
        // OF/4 has no ENV address and passes the check. CreaDireccion returns the type code of the
        // address it created.
        Assert.Equal("ENV", l_ofertas.CreaDireccion(G, E, "OF", 4, 1, L.IDireccionesOfertaVentaCrea.Tipo.ENV, "Obra", "Calle Nueva 5", "46001", "46250", "Valencia", "46", "ES", "960000000", (Email)"obra@ejemplo.es", null));
        l_ofertas.ActualizaDireccion(G, E, "OF", 4, 1, "ENV", [Op("replace", "/dir", "Calle Nueva 7"), Op("remove", "/telefono")]);
        var l_creada = l_ofertas.DameFichaDeDireccion(G, E, "OF", 4, 1, "ENV")!;
        // The removed telephone reads back as null. The province name comes from code 46, since
        // only that code was passed.
        Assert.Equal(("Obra", "Calle Nueva 7", null, "46001", "Valencia", (Email)"obra@ejemplo.es"), (l_creada.Rsocdir_nom, l_creada.Dir, l_creada.Telefono, l_creada.Cod_postal, l_creada.Provi_nom, l_creada.Email));
        // Once the ENV address exists, the same check on OF/4 turns to REQUIERE_SER_LIDER.
        Assert.Equal(VerificacionOferta.REQUIERE_SER_LIDER, l_ofertas.VerifExisteDir(G, E, "OF", 4, 1, L.IDireccionesOfertaVentaCrea.Tipo.ENV));
    }

    [Fact]
    public void Descuentos_y_recargos_de_pie()
    {
        var l_ofertas = Peticiones.Repositorio<IRepositorioDeOfertasVenta>();
        // The discount is 5 % of 233.2, which is 11.66.
        Assert.Equal([new DtoRec("COM", "Descuento comercial", 233.2m, 5m, 11.66m, "EUR", "Euro", "EUR")],
            l_ofertas.DameListaDeDescuentos(G, E, "OF", 1, 2, Condicion.Crea("()"), null!, null, null));
        // The surcharge base is 233.2 − 11.66 = 221.54, and 1 % of it, 2.2154, is shown as 2.22.
        Assert.Equal([new DtoRec("PP", "Pronto pago", 221.54m, 1m, 2.22m, "EUR", "Euro", "EUR")],
            l_ofertas.DameListaDeRecargos(G, E, "OF", 1, 2, Condicion.Crea("()"), null!, null, null));
        // Revision 1 has no footer discounts.
        Assert.Empty(l_ofertas.DameListaDeDescuentos(G, E, "OF", 1, 1, Condicion.Crea("()"), null!, null, null));
    }

    [Fact]
    public void Aceptar_hace_un_pedido_de_venta_y_rechazar_guarda_el_motivo()
    {
        // Both repositories are resolved from the same request, and the order created by the
        // confirmation is read through the second one.
        var l_peticion = Peticiones.Abre();
        var l_ofertas = l_peticion.GetRequiredService<IRepositorioDeOfertasVenta>();
        var l_pedido = l_ofertas.ConfirmaOferta(G, E, "OF", 1, 2, "1", "Conforme");
        var l_pedidos = l_peticion.GetRequiredService<IRepositorioDePedidosVenta>();
        var l_ficha = l_pedidos.DameFichaPedido(G, E, l_pedido.Ggpedven_tip, l_pedido.N_pedido);
        Assert.Equal([("ENV", "Calle Mayor 1"), ("FAC", "Calle Mayor 1")], l_pedidos.DameListaDirecciones(G, E, l_pedido.Ggpedven_tip, l_pedido.N_pedido,
            Condicion.Crea("()"), new Ordenacion("tipo"), null, null).Select(d => (d.Tipo, d.Dir)));
        // The order is of type PV and carries customer 1001, 233.2 of lines, the confirmation
        // comment and the quote's REF-O1 reference. The quote itself moves to state "A".
        Assert.Equal(("PV", 1001, 233.2m, "Conforme", "REF-O1"), (l_pedido.Ggpedven_tip, l_ficha.Ggclipr_cod, l_ficha.Importe_lineas, l_ficha.Comentario, l_ficha.Su_ref_ped));
        Assert.Equal("A", l_ofertas.DameFichaOferta(G, E, "OF", 1, 2)!.Ggestado_cod);
        // Quote type OF2 in company E2 confirms into an order of type PV2.
        Assert.Equal("PV2", l_ofertas.ConfirmaOferta(G, "E2", "OF2", 1, 1, null, null).Ggpedven_tip);

        l_ofertas.RechazaOferta(G, E, "OF", 4, 1, "PRE", "Caro");
        var l_rechazada = l_ofertas.DameFichaOferta(G, E, "OF", 4, 1)!;
        // Rejecting sets state "R" and stores the reason text "Caro" as the comment.
        Assert.Equal(("R", "Rechazado", "Caro"), (l_rechazada.Ggestado_cod, l_rechazada.Ggestado_des, l_rechazada.Comentario));
    }
}
