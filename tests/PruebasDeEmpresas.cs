/*
 * Checks the company repository and the group-level lookups for sales document types,
 * classifications, contact and discount types, rejection reasons and internal users. Several facts
 * open one service scope with Peticiones.Abre and take all their repositories from it. The first
 * fact relies on that: it changes the current user's group and company through
 * IRepositorioDeUsuarios and then reads the company list again from the same scope. Other facts
 * compare whole records with Assert.Equal, so they depend on the returned types comparing by
 * value.
 */
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Filtros;
using Microsoft.Extensions.DependencyInjection;
using static Dalrazo.Api.Abstracciones.B2B.Repositorios.IRepositorioDeEmpresas;

namespace Dalrazo.Pruebas;

public class PruebasDeEmpresas
{
    /// <summary>
    /// An empty parenthesised condition used as "no filter" throughout.
    /// </summary>
    private static readonly Condicion todo = Condicion.Crea("()");

    [Fact]
    public void Un_administrador_ve_las_empresas_del_grupo_de_su_usuario_y_los_demas_las_de_su_acceso()
    {
        var l_servicios = Peticiones.Abre();
        var l_empresas = l_servicios.GetRequiredService<IRepositorioDeEmpresas>();

        Assert.Equal(["E2", "E1"], l_empresas.DameLista("ADMIN", todo, new Ordenacion("emp_cod", true)).Select(e => e.Emp_cod));
        // Page 2 of size 1, sorted by emp_cod ascending, returns E2, compared as a whole Empresa
        // record including group and names.
        Assert.Equal(new Empresa("G1", "Grupo Norte", "E2", "Norte Distribución"), Assert.Single(l_empresas.DameLista("ADMIN", todo, new Ordenacion("emp_cod"), 2, 1)));

        // Sets the administrator's group to G2 and company to E3. The assertion after it runs in
        // the same scope so it sees the new group.
        l_servicios.GetRequiredService<IRepositorioDeUsuarios>().ActualizaYo("admin@ejemplo.es", "B2B", [PruebasDeEmpresasUsuarios.Cambio("/empgrupo_cod", "G2"), PruebasDeEmpresasUsuarios.Cambio("/emp_cod", "E3")]);
        // After the change, the administrator sees only E3, the single company of group G2.
        Assert.Equal(["E3"], l_empresas.DameLista("ADMIN", todo, null!).Select(e => e.Emp_cod));

        var l_deAgente = Peticiones.Repositorio<IRepositorioDeEmpresas>(Peticiones.Agente);
        // Through the agent repository, the ADMIN code sees all three companies while AGE10 sees
        // only E1 and E2.
        Assert.Equal(["E1", "E2", "E3"], l_deAgente.DameLista("ADMIN", todo, new Ordenacion("emp_cod")).Select(e => e.Emp_cod));
        Assert.Equal(["E1", "E2"], l_deAgente.DameLista("AGE10", todo, new Ordenacion("emp_cod")).Select(e => e.Emp_cod));
    }

    [Fact]
    public void Las_empresas_de_commerce_salen_una_vez_por_idioma_base_aceptado()
    {
        var l_lista = Peticiones.Repositorio<IRepositorioDeEmpresas>().DameListaEmpresasCommerce();

        // Each company appears once per language. All "es" rows come before all "en" rows, each
        // block in group/company order.
        Assert.Equal(
            ["G1/E1/es", "G1/E2/es", "G2/E3/es", "G1/E1/en", "G1/E2/en", "G2/E3/en"],
            l_lista.Select(e => $"{e.Empgrupo_cod}/{e.Emp_cod}/{e.Idioma}"));
    }

    [Fact]
    public void Verificar_grupo_y_empresa_da_correcta_activacion_o_lanza_si_no_existe()
    {
        var l_empresas = Peticiones.Repositorio<IRepositorioDeEmpresas>();

        Assert.Equal(VerificacionEmpresa.Correcta, l_empresas.VerificaGrupoEmpresa("G1"));
        // G2 reports ActivacionSync where G1 reports Correcta. An unknown group throws
        // NotSupportedException instead of returning a value.
        Assert.Equal(VerificacionEmpresa.ActivacionSync, l_empresas.VerificaGrupoEmpresa("G2"));
        Assert.Throws<NotSupportedException>(() => l_empresas.VerificaGrupoEmpresa("G9"));
        Assert.Equal(VerificacionEmpresa.Correcta, l_empresas.VerificaEmpresa("G1", "E2"));
        Assert.Equal(VerificacionEmpresa.ActivacionSync, l_empresas.VerificaEmpresa("G2", "E3"));
        // E3 exists but belongs to G2, so pairing it with G1 throws like an unknown group.
        Assert.Throws<NotSupportedException>(() => l_empresas.VerificaEmpresa("G1", "E3"));
    }

    [Fact]
    public void Los_tipos_de_documento_de_venta_son_los_del_grupo_y_la_clase_con_su_estado()
    {
        var l_servicios = Peticiones.Abre();
        var l_ofertas = l_servicios.GetRequiredService<IRepositorioDeTiposOfertaVenta>();
        var l_pedidos = l_servicios.GetRequiredService<IRepositorioDeTiposPedidoVenta>();

        // Sorting cod descending gives OF2 before OF. Each record carries its state code with the
        // state's description.
        Assert.Equal(
            [new("OF2", "Oferta de exportación", "A", "Aceptado"), new("OF", "Oferta", "P", "Pendiente")],
            l_ofertas.DameLista("G1", todo, new Ordenacion("cod", true), null, null));
        Assert.Equal("Pedido urgente", l_pedidos.DameFicha("G1", "PV2").Descrip);
        // PV2 is a G1 type, so looking it up under G2 returns null rather than throwing.
        Assert.Null(l_pedidos.DameFicha("G2", "PV2"));
        Assert.Equal(["PV"], l_pedidos.DameLista("G1", todo, new Ordenacion("cod"), 1, 1).Select(t => t.Cod));
        Assert.Equal(["AV"], l_servicios.GetRequiredService<IRepositorioDeTiposAlbaranVenta>().DameLista("G1", todo, null!, null, null).Select(t => t.Cod));
        var l_facturas = l_servicios.GetRequiredService<IRepositorioDeTiposFacturaVenta>();
        Assert.Equal(["FV"], l_facturas.DameLista("G1", todo, null!, null, null).Select(t => t.Cod));
        // Invoice types depend on the group: G1 has FV and G2 has FR.
        Assert.Equal(["FR"], l_facturas.DameLista("G2", todo, null!, null, null).Select(t => t.Cod));
    }

    [Fact]
    public void Los_tipos_de_clasificacion_son_los_de_articulos_o_los_de_clientes()
    {
        var l_servicios = Peticiones.Abre();

        var l_articulo = l_servicios.GetRequiredService<IRepositorioDeTiposClasificacionArticulo>().DameLista(todo, new Ordenacion("cod", true), null, null);
        // Sorting cod descending gives SUB then FAM. SUB's last field holds "FAM", while FAM's is
        // null.
        Assert.Equal([new("SUB", "Subfamilia", "N", "N", 3, null, "FAM"), new("FAM", "Familia", "N", "N", 3, null, null)], l_articulo);

        // Sorted by descrip, page 1 of size 2 keeps the first two client classification types, MR
        // and SEC.
        var l_cliente = l_servicios.GetRequiredService<IRepositorioDeTiposClasificacionCliente>().DameLista(todo, new Ordenacion("descrip"), 1, 2);
        Assert.Equal(["MR", "SEC"], l_cliente.Select(t => t.Cod));
    }

    [Fact]
    public void Los_valores_de_clasificacion_son_los_del_tipo_pedido()
    {
        var l_servicios = Peticiones.Abre();

        var l_articulo = l_servicios.GetRequiredService<IRepositorioDeValoresClasificacionArticulo>();
        Assert.Equal(["CAB", "ILU", "MAN", "TUB"], l_articulo.DameLista("SUB", todo, new Ordenacion("cod"), null, null).Select(v => v.Cod));
        Assert.Empty(l_articulo.DameLista("ZON", todo, null!, null, null));

        var l_cliente = l_servicios.GetRequiredService<IRepositorioDeValoresClasificacionCliente>();
        Assert.Equal("Sur", Assert.Single(l_cliente.DameLista("ZON", Condicion.Crea("(cod:'SUR')"), null!, null, null)).Descrip);
    }

    [Fact]
    public void Los_tipos_de_contacto_y_de_descuento_de_venta_se_listan_ordenados_y_paginados()
    {
        var l_servicios = Peticiones.Abre();

        // Sorted by contacto, page 2 of size 2 skips the first two contact types.
        Assert.Equal(["Dirección", "Logística"], l_servicios.GetRequiredService<IRepositorioDeTiposContacto>().DameLista(todo, new Ordenacion("contacto"), 2, 2).Select(t => t.Contacto));
        Assert.Equal(["COM", "PP", "RAP"], l_servicios.GetRequiredService<IRepositorioDeTiposDescuentosVenta>().DameLista(todo, new Ordenacion("cod"), null, null).Select(t => t.Cod));
    }

    [Fact]
    public void Los_motivos_de_rechazo_son_los_valores_del_tipo_de_los_ajustes_de_la_empresa()
    {
        var l_motivos = Peticiones.Repositorio<IRepositorioDeMotivosDeRechazo>();

        Assert.Equal(
            [new("CAL", "Calidad"), new("PLA", "Plazo de entrega"), new("PRE", "Precio elevado")],
            l_motivos.DameLista("G1", "E1", null, new Ordenacion("cod"), null, null));
        // For E2 the call throws ParametrosIncorrectosException instead of returning an empty
        // list.
        Assert.Throws<ParametrosIncorrectosException>(() => l_motivos.DameLista("G1", "E2", null, null, null, null));
    }

    [Fact]
    public void Los_usuarios_internos_se_listan_filtrados_ordenados_y_paginados()
    {
        var l_usuarios = Peticiones.Repositorio<IRepositorioDeUsuariosDalrazo>();

        // Sorting nombre descending with page 1 of size 2 returns the customer portal user before
        // the agent one.
        Assert.Equal([new("CLI1001", "Portal cliente 1001"), new("AGE10", "Portal agente 10")], l_usuarios.DameListaUsuariosDalrazo(todo, new Ordenacion("nombre", true), 1, 2));
        Assert.Equal("Administrador", Assert.Single(l_usuarios.DameListaUsuariosDalrazo(Condicion.Crea("(cod:'ADMIN')"), null!, null, null)).Nombre);
    }

    [Fact]
    public void Las_secciones_de_ajustes_necesitan_una_conexion_de_oracle()
    {
        var l_secciones = Peticiones.Repositorio<IRepositorioDeSeccionesAjustes>();

        // DameValores throws NotSupportedException here rather than returning values for section
        // DOCUMENTOS.
        Assert.Throws<NotSupportedException>(() => l_secciones.DameValores<object>("G1", "E1", "DOCUMENTOS"));
    }
}
