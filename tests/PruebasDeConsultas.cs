/*
 * Checks the read-only lookup repositories (agents, settings sections, document types, states,
 * observation types, warehouses, payment methods, languages, currencies, provinces, towns and
 * print templates) against the seed. Most facts resolve a repository through
 * Peticiones.Repositorio and pass an empty condition and ordering by cod. Each fact then asserts
 * on the codes or descriptions returned, often after sorting one way and taking one page. EnIngles
 * opens the administrator with the en-GB culture, so the same lookups can be compared in both
 * languages.
 */
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Filtros;
using Microsoft.Extensions.DependencyInjection;

namespace Dalrazo.Pruebas;

public class PruebasDeConsultas
{
    /// <summary>
    /// An empty parenthesised condition. In every fact here it leaves the list unfiltered.
    /// </summary>
    private static readonly Condicion Todo = Condicion.Crea("()");
    private static readonly Ordenacion PorCod = new("cod");

    /// <summary>
    /// Resolves T from services opened for Peticiones.Administrador with the "en-GB" culture.
    /// GetRequiredService throws if T is not registered.
    /// </summary>
    private static T EnIngles<T>() where T : notnull
        => Peticiones.Abre(Peticiones.Administrador, "en-GB").GetRequiredService<T>();

    [Fact]
    public void Agentes_del_grupo_y_un_agente_solo_se_ve_a_si_mismo()
    {
        var l_agentes = Peticiones.Repositorio<IRepositorioDeAgentes>();
        // Sorting by nombre returns agent 11 before agent 10, which shows the order follows names
        // rather than codes.
        Assert.Equal([11, 10], l_agentes.DameListaAgente("G1", "ADMIN", Todo, new Ordenacion("nombre"), null, null).Select(a => a.Cod));
        Assert.Equal("Marta Gil", Assert.Single(l_agentes.DameListaAgente("G2", "ADMIN", Todo, PorCod, 1, 10)).Nombre);

        // The agent user gets only its own code 10, although group G1 holds agents 10 and 11.
        var l_propio = Peticiones.Repositorio<IRepositorioDeAgentes>(Peticiones.Agente).DameListaAgente("G1", "AGE10", Todo, PorCod, null, null);
        Assert.Equal([10], l_propio.Select(a => a.Cod));
    }

    [Fact]
    public void Secciones_de_ajustes_y_tipos_de_documento()
    {
        var l_ajustes = Peticiones.Repositorio<IRepositorioDeAjustes>();
        // Contains uses Equals, so this match depends on Ajustes comparing by its two values.
        Assert.Contains(new IRepositorioDeAjustes.Ajustes("B2B", "DOCUMENTOS"), l_ajustes.DameLista());
        Assert.Equal(3, l_ajustes.DameLista().Count());

        Assert.Equal(["OF", "OF2"], l_ajustes.DameListaTiposOfertasVenta("G1", "E1", Todo, PorCod, null, null).Select(t => t.Cod));
        Assert.Equal(["PV", "PV2"], l_ajustes.DameListaTiposPedidoVenta("G1", "E1", Todo, PorCod, null, null).Select(t => t.Cod));
        // Page 2 of size 1, sorted by cod, skips PV and returns PV2.
        Assert.Equal(["PV2"], l_ajustes.DameListaTiposPedidoVenta("G1", "E1", Todo, PorCod, 2, 1).Select(t => t.Cod));
        Assert.Equal(["AC"], l_ajustes.DameListaTiposAlbaranCompra("G1", Todo, PorCod, null, null).Select(t => t.Cod));
        Assert.Equal(["PC"], l_ajustes.DameListaTiposPedidoCompra("G1", Todo, PorCod, null, null).Select(t => t.Cod));
        Assert.Equal(["FC"], l_ajustes.DameListaTiposFacturaCompra("G1", Todo, PorCod, null, null).Select(t => t.Cod));
    }

    [Fact]
    public void Estados_de_documentos_cada_codigo_una_vez()
    {
        var l_ajustes = Peticiones.Repositorio<IRepositorioDeAjustes>();
        var l_pedidos = l_ajustes.DameListaTiposEstadosPedidoVenta("G1", "E1", Todo, PorCod, null, null);
        Assert.Equal(["A", "P", "R"], l_pedidos.Select(e => e.Cod));
        // The offer states must match the order states element by element, A, P, R, with equal
        // descriptions as well as codes.
        Assert.Equal(l_pedidos, l_ajustes.DameListaTiposEstadosOfertaVenta("G1", "E1", Todo, PorCod, null, null));
        // The purchase states add C to the A, P, R set used for sales documents.
        Assert.Equal(["A", "C", "P", "R"], l_ajustes.DameListaTiposEstadoCompra(Todo, PorCod, null, null).Select(e => e.Cod));

        var l_ofertas = Peticiones.Repositorio<IRepositorioDeEstadosOfertasVenta>();
        Assert.Equal("Rechazado", Assert.Single(l_ofertas.DameLista(Condicion.Crea("(cod:'R')"), PorCod)).Descrip);
        // The English lookup is sorted by cod and cut to page 1 of size 2, so it keeps the first
        // two codes with their English descriptions.
        Assert.Equal(["Accepted", "Closed"], EnIngles<IRepositorioDeEstadosOfertasVenta>().DameLista(Todo, PorCod, 1, 2).Select(e => e.Descrip));
        Assert.Equal(4, Peticiones.Repositorio<IRepositorioDeTiposEstadoCliente>().DameLista(Todo, PorCod, null, null).Count());
    }

    [Fact]
    public void Tipos_de_observacion_por_lado_y_documento()
    {
        var l_ajustes = Peticiones.Repositorio<IRepositorioDeAjustes>();
        Assert.Equal(["PLZ"], l_ajustes.DameListaTiposObservacionPedidoCompra(Todo, PorCod, null, null).Select(t => t.Cod));
        Assert.Equal(["CAL", "PLZ", "REC"], l_ajustes.DameListaTiposObservacionProveedor(Todo, PorCod, null, null).Select(t => t.Cod));
        Assert.Equal(["TRA"], l_ajustes.DameListaTiposObservacionAlbaranVenta(Todo, PorCod, null, null).Select(t => t.Cod));
        Assert.Equal(["REC"], l_ajustes.DameListaTiposObservacionAlbaranCompra(Todo, PorCod, null, null).Select(t => t.Cod));

        // Sorting by descrip descending puts TEC before EMB.
        Assert.Equal(["TEC", "EMB"], Peticiones.Repositorio<IRepositorioDeTipoObservacionesArticulo>().DameLista(Todo, new Ordenacion("descrip", true), null, null).Select(t => t.Cod));
        Assert.Equal("Comercial", Assert.Single(Peticiones.Repositorio<IRepositorioDeTipoObservacionesOferta>().DameLista(Todo, PorCod, null, null)).Descrip);
        Assert.Equal("Entrega", Assert.Single(Peticiones.Repositorio<IRepositorioDeTipoObservacionesPedido>().DameLista(Todo, PorCod, null, null)).Descrip);
        Assert.Equal(["COM", "ENT", "GEN", "TRA"], Peticiones.Repositorio<IRepositorioDeTipoObservacionesCliente>().DameLista(Todo, PorCod, null, null).Select(t => t.Cod));
    }

    [Fact]
    public void Almacenes_formas_de_pago_idiomas_y_monedas_en_el_idioma_de_la_peticion()
    {
        Assert.Equal(["Central", "Norte"], Peticiones.Repositorio<IRepositorioDeAlmacenes>().DameLista("G1", Todo, PorCod, null, null).Select(a => a.Descrip));
        Assert.Equal(["Main", "North"], EnIngles<IRepositorioDeAlmacenes>().DameLista("G1", Todo, PorCod, null, null).Select(a => a.Descrip));

        Assert.Equal("Transferencia", Assert.Single(Peticiones.Repositorio<IRepositorioDeFormasDePago>().DameLista(Condicion.Crea("(cod:'TRF')"), null, null, null)).Descrip);
        // Sorting cod descending with page 1 of size 1 returns only the highest code, "fr".
        Assert.Equal(["fr"], Peticiones.Repositorio<IRepositorioDeIdiomas>().DameLista(Todo, new Ordenacion("cod", true), 1, 1).Select(i => i.Cod));
        // The ordering uses the English descriptions, so the result is alphabetical in English.
        Assert.Equal(["Euro", "Pound sterling", "US dollar"], EnIngles<IRepositorioDeMonedas>().DameLista(Todo, new Ordenacion("descrip"), null, null).Select(m => m.Descrip));
    }

    [Fact]
    public void Provincias_de_un_pais_y_poblaciones_de_una_provincia()
    {
        // The null condition stands for no filter here. Both Spanish provinces carry the country
        // name through Paises_nom.
        var l_provincias = Peticiones.Repositorio<IRepositorioDeProvincias>().DameLista("ES", null, new Ordenacion("provi_nom"), null, null);
        Assert.Equal([("28", "Madrid"), ("46", "Valencia")], l_provincias.Select(p => (p.Provi_cod!, p.Provi_nom!)));
        Assert.All(l_provincias, p => Assert.Equal("España", p.Paises_nom));

        var l_poblaciones = Peticiones.Repositorio<IRepositorioDePoblaciones>();
        // Within province 28, sorting cod_postal descending puts Getafe before Alcalá de Henares,
        // and page 1 of size 2 keeps both.
        Assert.Equal(["Getafe", "Alcalá de Henares"], l_poblaciones.DameLista("ES", "28", null, new Ordenacion("cod_postal", true), 1, 2).Select(p => p.Poblac_nom));
        // With null country and province, the postal-code condition searches every country and
        // finds a single town.
        var l_paris = Assert.Single(l_poblaciones.DameLista(null, null, Condicion.Crea("(cod_postal:'75001')"), null, null, null));
        Assert.Equal(("Francia", "Paris", "75056"), (l_paris.Paises_nom, l_paris.Provi_nom, l_paris.Poblac_cod));
    }

    [Fact]
    public void Plantilla_de_impresion_por_grupo_empresa_modulo_tipo_y_opcion()
    {
        var l_impresiones = Peticiones.Repositorio<IRepositorioDeImpresiones>();
        Assert.Equal("<xsl:stylesheet id='G1-E2-OF'/>", l_impresiones.DameInforme("G1", "E2", "B2B", "OF", "PDF").Xsl);
        Assert.Equal("<xsl:stylesheet id='G1-E1-PV'/>", l_impresiones.DameInforme("G1", "E1", "B2B", "PV", "PDF").Xsl);
        // For G2/E3 the call still returns an object and only its Xsl is null. A null result would
        // throw when Xsl is read.
        Assert.Null(l_impresiones.DameInforme("G2", "E3", "B2B", "OF", "PDF").Xsl);
    }
}
