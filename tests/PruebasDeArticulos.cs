/*
 * Runs the article and catalog repositories through the example host against its in-memory tables.
 * The tests cover paged lists, article cards with a customer's net price, accessories, related
 * articles and images, the status checks, order history, the search index, and classification
 * levels with facet counts. Every test except the history one takes its repository from a new
 * request as the administrator. The history test opens one customer request, so the order it
 * confirms and the history it reads come from that same request.
 */
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Filtros;
using V = Dalrazo.Api.Abstracciones.B2B.Repositorios.IRepositorioDeArticulos.VerificacionArticulo;
using VD = Dalrazo.Api.Abstracciones.B2B.Repositorios.IRepositorioDeArticulos.VerificacionArticuloDocum;

namespace Dalrazo.Pruebas;

public class PruebasDeArticulos
{
    /// <summary>
    /// An empty condition, passed wherever a test wants no rows excluded; the catalog call with it
    /// returns all six articles.
    /// </summary>
    private static readonly Condicion todos = Condicion.Crea("()");

    [Fact]
    public void Lista_paginada_y_ficha_con_precio_neto_del_cliente()
    {
        var l_articulos = Peticiones.Repositorio<IRepositorioDeArticulos>();

        // Sorted by code with two per page, page 2 holds the third and fourth articles.
        var l_pagina = l_articulos.DameLista("G1", "E1", 1001, null, "I", todos, new Ordenacion("gaart_cod"), 2, 2);
        Assert.Equal(["A003", "A004"], l_pagina.Elementos.Select(a => a.Gaart_cod));
        Assert.Equal((2, 2), (l_pagina.Pagina, l_pagina.ElementosPorPagina));

        var l_cable = l_articulos.DameArticulo("G1", "E1", "A001", 1001, null, "I");
        // The customer's card applies its 10% discount to the price: 1.20 × 0.90 = 1.08 net.
        Assert.Equal((1.20m, 10m, 1.08m, "a001.jpg", "Euro", "ELE"), (l_cable.Pr_precio, l_cable.Descuento, l_cable.Pr_neto, l_cable.Imagen, l_cable.Monedas_des, l_cable.Clasifprod1));
        // With no customer the discount is 0 and the net price equals the 1.20 list price.
        Assert.Equal((0m, 1.20m), (l_articulos.DameArticulo("G1", "E1", "A001", null, null, "I").Descuento, l_articulos.DameArticulo("G1", "E1", "A001", null, null, "I").Pr_neto));
        var l_bombilla = l_articulos.DameArticulo("G1", "E1", "A002", 1001, null, "I");
        // An unavailable article carries the future date it becomes available.
        Assert.Equal(("N", new DateTime(2030, 3, 1)), (l_bombilla.Disponibilidad, l_bombilla.F_disponible));
        // An available article reports today as its availability date.
        Assert.Equal(("S", DateTime.Today), (l_cable.Disponibilidad, l_cable.F_disponible));
        // An unknown code gives null rather than throwing.
        Assert.Null(l_articulos.DameArticulo("G1", "E1", "X999", 1001, null, "I"));
    }

    [Fact]
    public void Accesorios_relacionados_e_imagenes_de_un_articulo()
    {
        var l_articulos = Peticiones.Repositorio<IRepositorioDeArticulos>();

        // A006 has exactly one accessory, A001, priced as on A001's own card for customer 1001.
        var l_accesorio = Assert.Single(l_articulos.DameListaAccesorio("G1", "E1", "A006", 1001, todos, null!, null, null));
        Assert.Equal(("A001", "Cable eléctrico 2,5 mm", 1.20m, 10m, 1.08m), (l_accesorio.Gaart_cod, l_accesorio.Descrip, l_accesorio.Precio, l_accesorio.Descuento, l_accesorio.Pr_neto));
        Assert.Equal(["A002"], l_articulos.DameListaRelacionados("G1", "E1", "A006", 1001, todos, null!, null, null).Select(r => r.Gaart_cod));
        // The relation is not symmetric: A006 lists A002, but A001 lists A005.
        Assert.Equal(["A005"], l_articulos.DameListaRelacionados("G1", "E1", "A001", 1001, todos, null!, null, null).Select(r => r.Gaart_cod));

        // With no page arguments both images of A006 come back, frontal first.
        Assert.Equal(["a006-frontal.jpg", "a006-lateral.jpg"], l_articulos.DameListaImagen("G1", "E1", "A006", null, null).Select(i => i.Fichero));
        // Page 2 of size 1 gives only the second image.
        Assert.Equal("Vista lateral", Assert.Single(l_articulos.DameListaImagen("G1", "E1", "A006", 2, 1)).Descripcion);
        // The same article code under another group and company has no images.
        Assert.Empty(l_articulos.DameListaImagen("G2", "E3", "A006", null, null));
    }

    [Fact]
    public void Verificacion_de_articulo_mapea_cada_codigo()
    {
        var l_articulos = Peticiones.Repositorio<IRepositorioDeArticulos>();

        // A006 is in promotion today, and for sale.
        Assert.Equal([V.Bloqueado, V.NoExiste, V.Compra, V.Venta, V.Venta], new[] { "A005", "X999", "A003", "A001", "A006" }.Select(a => l_articulos.VerificaArticulo("G1", "E1", a)));
        // Articles are looked up per group and company, so A001 does not exist under G2/E3.
        Assert.Equal(V.NoExiste, l_articulos.VerificaArticulo("G2", "E3", "A001"));

        var l_fecha = new DateTime(2025, 6, 1);
        // With a date, A006 maps to Promocion instead of the Venta that the dateless check gives,
        // because the date falls in its promotion.
        Assert.Equal([VD.Bloqueado, VD.NoExiste, VD.Compra, VD.Venta, VD.Promocion],
            new[] { "A005", "X999", "A003", "A001", "A006" }.Select(a => l_articulos.VerificaArticuloDocum("G1", "E1", a, l_fecha)));
        // Before the promotion period the dated check falls back to Venta.
        Assert.Equal(VD.Venta, l_articulos.VerificaArticuloDocum("G1", "E1", "A006", new DateTime(1999, 12, 31)));
    }

    [Fact]
    public void Historial_de_pedidos_e_indice_de_busqueda()
    {
        // Each Peticiones.Repositorio call composes a new host, so both services are taken from
        // this one provider to let the history see the order confirmed here.
        var l_peticion = Peticiones.Abre(Peticiones.Cliente);
        var l_pedido = l_peticion.GetRequiredService<IRepositorioDeCarritos>().ConfirmaCarrito("G1", "E1", Peticiones.Cliente.Email, "", "2");
        var l_articulos = l_peticion.GetRequiredService<IRepositorioDeArticulos>();

        var l_historial = l_articulos.DameListaHistorialPedidos("G1", "E1", "A004");
        // The confirmed order comes first in the history, written as PV/ followed by its Doc_srv.
        Assert.Equal($"PV/{l_pedido.Doc_srv}", l_historial.First().Documento);
        Assert.All(l_historial, h => Assert.Equal("A004", h.Gaart_cod));

        // The index is filtered on clasifprod2 ILU and sorted by code descending.
        var l_indice = l_articulos.DameListaArticuloIndexa("G1", "E1", "", "I", Condicion.Crea("(clasifprod2:'ILU')"), new Ordenacion("gaart_cod", true), null, null);
        // An article with no image gives a null Imagen.
        Assert.Equal([("A006", "a006-frontal.jpg"), ("A002", null)], l_indice.Select(a => (a.Gaart_cod, a.Imagen)));
    }

    [Fact]
    public void Catalogo_por_niveles_de_clasificacion()
    {
        var l_catalogo = Peticiones.Repositorio<IRepositorioDeCatalogo>();

        // Page 1 with three per page, sorted by code.
        Assert.Equal(["CAB", "ELE", "FON"], l_catalogo.DameListaClasificaciones("G1", "E1", todos, new Ordenacion("cod"), 1, 3).Select(c => c.Cod));
        // An empty level gives the top-level classifications.
        Assert.Equal(["Electricidad", "Fontanería", "Herramientas"], l_catalogo.DameListaClasificacionesNivel("G1", "E1", "", todos, new Ordenacion("cod"), null, null).Select(c => c.Descrip));
        // Level ELE gives its children, CAB and ILU.
        Assert.Equal(["CAB", "ILU"], l_catalogo.DameListaClasificacionesNivel("G1", "E1", "ELE", todos, new Ordenacion("cod"), null, null).Select(c => c.Cod));

        Assert.Equal(6, l_catalogo.DameListaCatalogo("G1", "E1", 1001, null, "I", todos, null!, null, null).Count());
        // The level path ELE,ILU together with the colour condition narrows the catalog to A006
        // alone, at a net price of 21.25.
        var l_focos = l_catalogo.DameListaCatalogoNivel("G1", "E1", 1001, null, "I", "ELE,ILU", Condicion.Crea("(color:'Negro')"), todos, null!, null, null);
        Assert.Equal(("A006", 21.25m), l_focos.Select(a => (a.Gaart_cod!, a.Pr_neto!.Value)).Single());

        // Facet counts of COLOR under ELE: each value with the number of its articles.
        Assert.Equal([("Blanco", 1), ("Negro", 2), ("Rojo", 1)], l_catalogo.DameListaFiltroCatalogo("G1", "E1", "ELE", "COLOR", todos, new Ordenacion("cod"), null, null, todos)
            .Select(v => (v.Descrip!, v.Numart!.Value)));
        // The last condition narrows the articles counted: with colour Rojo only CAB remains,
        // counting one article.
        Assert.Equal([("CAB", "Cables", 1)], l_catalogo.DameListaFiltroCatalogo("G1", "E1", "ELE", "CLASIFPROD2", todos, new Ordenacion("cod"), null, null, Condicion.Crea("(color:'Rojo')"))
            .Select(v => (v.Cod!, v.Descrip!, v.Numart!.Value)));
    }
}
