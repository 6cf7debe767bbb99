/*
 * Tests the customer repository against what each kind of requesting user may see: paged lists,
 * single-customer lookups, creation, and JSON Patch updates. It also covers the contacts,
 * addresses and observations that hang off a customer, and ends with the verification codes.
 * Repositories come from Peticiones.Repositorio, bound to a default user unless the customer or
 * agent request is passed in. Updates are lists of operations built by Op, and per JSON Patch each
 * test operation must hold for the list to apply.
 */
using System.Text.Json;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Filtros;
using Dalrazo.Jsons.Modelos;
using static Dalrazo.Api.Abstracciones.B2B.Repositorios.IRepositorioDeClientes;

namespace Dalrazo.Pruebas;

public class PruebasDeClientes
{
    /// <summary>
    /// Condition shared by every list call in these tests.
    /// </summary>
    private static readonly Condicion todos = Condicion.Crea("()");

    /// <summary>
    /// Takes object? so that one helper builds operations whose values are strings, integers or
    /// null, each serialized to a JsonElement.
    /// </summary>
    internal static JsonPatchOperacion Op(string p_op, string p_path, object? p_valor) => new(p_op, p_path, JsonSerializer.SerializeToElement(p_valor));

    [Fact]
    public void DameLista_pagina_y_se_limita_al_cliente_o_al_agente()
    {
        var l_clientes = Peticiones.Repositorio<IRepositorioDeClientes>();
        // Lists ordered by code and keeps only the codes, so each case compares plain arrays.
        // Paging is 1-based: page 2 of size 1 gives the second customer, 1002.
        int[] Codigos(string p_tip, int? p_xxx, int? p_pagina = null, int? p_elementos = null)
            => l_clientes.DameLista("G1", "E1", "U", p_tip, p_xxx, todos, new Ordenacion("ggclipr_cod"), p_pagina, p_elementos).Elementos.Select(c => c.Ggclipr_cod).ToArray();

        Assert.Equal([1001, 1002], Codigos("A", null));
        Assert.Equal([1002], Codigos("A", null, 2, 1));
        // Type C with 1001 narrows the list to that one customer, and type S with 11 narrows it to
        // 1002 alone.
        Assert.Equal([1001], Codigos("C", 1001));
        Assert.Equal([1002], Codigos("S", 11));

        // Ordered by name, page 1 of size 1 yields one customer whose related descriptions come
        // back already resolved: central, business name, agent, state, currency, master company,
        // province, country and payment terms. The page echoes the page number and size that were
        // asked for.
        var l_pagina = l_clientes.DameLista("G1", "E1", "U", "A", null, todos, new Ordenacion("ggclipr_nom"), 1, 1);
        var l_cliente = Assert.Single(l_pagina.Elementos);
        Assert.Equal((1, 1), (l_pagina.Pagina, l_pagina.ElementosPorPagina));
        Assert.Equal(("Ferretería Norte", "Construcciones Levante SA", "Ana Ruiz", "Aceptado", "Euro", "Norte Suministros"),
                     (l_cliente.Central_des, l_cliente.Rsocial_nom, l_cliente.Gvagente_nom, l_cliente.Ggestado_des, l_cliente.Monedas_des, l_cliente.Emp_master_des));
        Assert.Equal(("Avenida del Puerto 20", "Valencia", "España", "TRF", "Transferencia", "S"),
                     (l_cliente.Dir, l_cliente.Provi_nom, l_cliente.Paises_nom, l_cliente.Rsoccondi.Fpago_cod, l_cliente.Rsoccondi.Fpago_des, l_cliente.Rsoccondi.Fin_mes_sn));
    }

    [Fact]
    public void DameCliente_da_el_visible_y_si_no_NoExiste()
    {
        var l_clientes = Peticiones.Repositorio<IRepositorioDeClientes>();

        // Customer 1003 is found in company E2 but raises NoExisteException in E1. Customer 1002
        // raises it for the user tied to 1001, so a customer out of the user's reach reads as
        // nonexistent.
        Assert.Equal("Distribuciones Centro", l_clientes.DameCliente("G1", "E2", 1003, "ADMIN", "A", null).Ggclipr_nom);
        Assert.Throws<NoExisteException>(() => l_clientes.DameCliente("G1", "E1", 1003, "ADMIN", "A", null));
        Assert.Throws<NoExisteException>(() => l_clientes.DameCliente("G1", "E1", 1002, "CLI1001", "C", 1001));
    }

    [Fact]
    public void Crea_lista_con_su_clave_Actualiza_solo_lo_marcado_y_Borra_no_se_ofrece()
    {
        var l_clientes = Peticiones.Repositorio<IRepositorioDeClientes>(Peticiones.Agente);

        // Creating through the agent's request returns code 1004, and the new customer reads back
        // with agent 10.
        var l_codigo = l_clientes.Crea("G1", "E1", "Nuevo", "R9", "Nueva SL", "nueva.es", "USD", "en");
        var l_nuevo = l_clientes.DameCliente("G1", "E1", l_codigo, "AGE10", "S", 10);
        Assert.Equal((1004, "Nuevo", "Nueva SL", "nueva.es", "USD", 10), (l_codigo, l_nuevo.Ggclipr_nom, l_nuevo.Rsocial_nom, l_nuevo.Web, l_nuevo.Monedas_cod, l_nuevo.Gvagente_cod));

        // Every test operation must hold for the patch to apply. The replaces change only the
        // name, address, phones, default condition and that condition's first payment day.
        l_clientes.Actualiza("G1", "E1", 1001,
        [
            Op("test", "/ggclipr_nom", "Ferretería Norte"), Op("replace", "/ggclipr_nom", "FN"),
            Op("replace", "/dir", "Calle Nueva 2"), Op("replace", "/telefonos", "999"),
            Op("replace", "/rsoccondi_def", "2"), Op("replace", "/rsoccondi/diapag1", 7),
            Op("test", "/web", "ferreterianorte.es")
        ]);
        var l_cliente = l_clientes.DameCliente("G1", "E1", 1001, "AGE10", "S", 10);
        // The postcode was never patched and keeps 28001, and web keeps the value its test
        // operation checked.
        Assert.Equal(("FN", "Calle Nueva 2", "999", "ferreterianorte.es", "28001"), (l_cliente.Ggclipr_nom, l_cliente.Dir, l_cliente.Telefonos, l_cliente.Web, l_cliente.Cod_postal));
        // With the default switched to condition 2, Rsoccondi describes Contado, with payment day
        // 7 and no second day.
        Assert.Equal(("2", "Contado", 7, null), (l_cliente.Rsoccondi_def, l_cliente.Rsoccondi.Descrip, l_cliente.Rsoccondi.Diapag1, l_cliente.Rsoccondi.Diapag2));

        // Deleting a customer is not offered and throws NotSupportedException.
        Assert.Throws<NotSupportedException>(() => l_clientes.Borra("G1", "E1", l_codigo));
    }

    [Fact]
    public void Contactos_se_listan_crean_actualizan_verifican_y_borran()
    {
        var l_clientes = Peticiones.Repositorio<IRepositorioDeClientes>();

        Assert.Equal(["Ana Martín", "Pedro Gil"], l_clientes.DameListaContactos("G1", 1001, todos, new Ordenacion("nombre"), null, null).Select(c => c.Nombre));

        // The apostrophe sends a quote character through create, update, lookup and delete by
        // name.
        l_clientes.CreaContacto("G1", 1001, "LOG", "Eva O'Sol", "611", "eva@norte.es");
        l_clientes.ActualizaContacto("G1", 1001, "LOG", "Eva O'Sol", [Op("test", "/telefono", "611"), Op("replace", "/telefono", "622"), Op("test", "/email", "eva@norte.es")]);
        Assert.Equal(new Contacto("LOG", "Eva O'Sol", "622", "eva@norte.es"), l_clientes.DameContacto("G1", 1001, "LOG", "Eva O'Sol"));
        // Replacing the name changes the contact's key: the old name then finds nothing, and the
        // new one finds the same data.
        l_clientes.ActualizaContacto("G1", 1001, "LOG", "Eva O'Sol", [Op("replace", "/nombre", "Rosa Vidal Soler")]);
        Assert.Null(l_clientes.DameContacto("G1", 1001, "LOG", "Eva O'Sol"));
        Assert.Equal(new Contacto("LOG", "Rosa Vidal Soler", "622", "eva@norte.es"), l_clientes.DameContacto("G1", 1001, "LOG", "Rosa Vidal Soler"));
        Assert.Equal(VerificacionCliente.Correcto, l_clientes.VerificaContacto("G1", 1001, "LOG", "Rosa Vidal Soler"));

        l_clientes.BorraContacto("G1", 1001, "LOG", "Rosa Vidal Soler");
        Assert.Null(l_clientes.DameContacto("G1", 1001, "LOG", "Rosa Vidal Soler"));
        // Once deleted, the contact verifies as NoVisible_cliMaster, not NoExiste. An unknown
        // customer, 9999, throws NotSupportedException instead.
        Assert.Equal(VerificacionCliente.NoVisible_cliMaster, l_clientes.VerificaContacto("G1", 1001, "LOG", "Rosa Vidal Soler"));
        Assert.Throws<NotSupportedException>(() => l_clientes.VerificaContacto("G1", 9999, "COM", "Ana Martín"));
    }

    [Fact]
    public void Direcciones_se_listan_crean_actualizan_y_borran()
    {
        var l_clientes = Peticiones.Repositorio<IRepositorioDeClientes>();

        Assert.Equal(["ENV", "FAC"], l_clientes.DameListaDireccion("G1", 1001, todos, new Ordenacion("tipo"), null, null).Select(d => d.Tipo));

        // The last two arguments are null. On reading back, province 46 resolves to Valencia and
        // country ES to España.
        l_clientes.CreaDireccion("G1", 1002, "ENV", "Obra", "Calle 5", "46001", "46250", "Valencia", "46", "ES", "961", null!, null!);
        l_clientes.ActualizaDireccion("G1", 1002, "ENV", [Op("replace", "/dir", "Calle 6"), Op("test", "/telefono", "961")]);
        Assert.Equal(new Direccion("ENV", "2", "Obra", "Calle 6", "46001", "46250", "Valencia", "46", "Valencia", "ES", "España", "961", null, null),
                     l_clientes.DameDireccion("G1", 1002, "ENV"));

        l_clientes.BorraDireccion("G1", 1002, "ENV");
        Assert.Null(l_clientes.DameDireccion("G1", 1002, "ENV"));
        // Customer 1002 still has one address after its ENV address is deleted.
        Assert.Single(l_clientes.DameListaDireccion("G1", 1002, todos, null, null, null));
    }

    [Fact]
    public void Observaciones_se_listan_y_actualizan_si_su_marca_es_S()
    {
        var l_clientes = Peticiones.Repositorio<IRepositorioDeClientes>();

        Assert.Equal([new Observacion("ENT", "Entrega", "Entregar por la mañana"), new Observacion("GEN", "General", "Cliente preferente")],
                     l_clientes.DameListaObservaciones("G1", "E1", 1001, todos, new Ordenacion("ggobstip_cod"), null, null));
        // Company E2 lists no observations for the same customer.
        Assert.Empty(l_clientes.DameListaObservaciones("G1", "E2", 1001, todos, null, null, null));

        // COM is absent from the E1 list above, yet after the replace it reads back with its type
        // description. The patch on GEN holds only a test operation, so its comment stays as it
        // was.
        l_clientes.ActualizaObservacion("G1", 1001, "COM", [Op("replace", "/comentario", "Pide descuento")]);
        l_clientes.ActualizaObservacion("G1", 1001, "GEN", [Op("test", "/comentario", "Cliente preferente")]);
        Assert.Equal(new Observacion("COM", "Comercial", "Pide descuento"), l_clientes.DameObservacion("G1", "E1", 1001, "COM"));
        Assert.Equal("Cliente preferente", l_clientes.DameObservacion("G1", "E1", 1001, "GEN").Comentario);
    }

    [Fact]
    public void VerificaCliente_y_VerificaClienteCompleto_dan_cada_codigo()
    {
        var l_admin = Peticiones.Repositorio<IRepositorioDeClientes>();
        var l_cliente = Peticiones.Repositorio<IRepositorioDeClientes>(Peticiones.Cliente);
        var l_agente = Peticiones.Repositorio<IRepositorioDeClientes>(Peticiones.Agente);

        // VerificaCliente: an unknown group gives NoExiste. Customer 1001 under group G2 and
        // company E3, or a customer outside the user's reach, gives NoVisible_cliMaster.
        Assert.Equal(VerificacionCliente.Correcto, l_admin.VerificaCliente("G1", "E1", 1002));
        Assert.Equal(VerificacionCliente.NoExiste, l_admin.VerificaCliente("G9", "E1", 1001));
        Assert.Equal(VerificacionCliente.NoVisible_cliMaster, l_admin.VerificaCliente("G2", "E3", 1001));
        Assert.Equal(VerificacionCliente.NoVisible_cliMaster, l_cliente.VerificaCliente("G1", "E1", 1002));

        // VerificaClienteCompleto takes no company. The customer user passes only its own 1001,
        // and the agent passes 1003 but not 1002.
        Assert.Equal(VerificacionCliente.Correcto, l_cliente.VerificaClienteCompleto("G1", 1001));
        Assert.Equal(VerificacionCliente.NoVisible_cliMaster, l_cliente.VerificaClienteCompleto("G1", 1002));
        Assert.Equal(VerificacionCliente.NoExiste, l_cliente.VerificaClienteCompleto("G1", 9999));
        Assert.Equal((VerificacionCliente.Correcto, VerificacionCliente.NoVisible_cliMaster),
                     (l_agente.VerificaClienteCompleto("G1", 1003), l_agente.VerificaClienteCompleto("G1", 1002)));
    }
}
