/*
 * Tests each list screen's filter repository against the seed data. Every test resolves one
 * repository and checks the filter fields it lists for a group and company, then the states, types
 * and values it offers. Most calls pass the shared empty condition and null sort or paging, and
 * the assertions compare codes or descriptions in the order returned. Several tests fix a page and
 * size to show where an item falls in the full order. Results depend on the group and company:
 * G2/E3 and G1/E2 give different fields, states or types than G1/E1. `EnIngles` opens a request
 * with the "en-GB" culture to check translated descriptions.
 */
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Filtros;
using Microsoft.Extensions.DependencyInjection;

namespace Dalrazo.Pruebas;

/// <summary>
/// The filter repositories of the list screens: fields (ordered by CAMPO), states, types and values.
/// </summary>
public class PruebasDeFiltrosDeListas
{
    /// <summary>
    /// An empty condition shared by every test; it has no fields, so it applies no filter.
    /// </summary>
    private static readonly Condicion sinFiltro = Condicion.Crea("()");

    /// <summary>
    /// Opens a request with no user and the culture "en-GB", then resolves T from it.
    /// </summary>
    private static T EnIngles<T>() where T : notnull => Peticiones.Abre(null, "en-GB").GetRequiredService<T>();

    [Fact]
    public void Filtros_de_ofertas_de_venta()
    {
        var l_filtros = Peticiones.Repositorio<IRepositorioDeFiltrosOfertaVenta>();

        var l_lista = l_filtros.DameLista("G1", "E1");
        Assert.Equal(["CLASIFCLI1", "CLASIFCLI2"], l_lista.Select(f => f.p_campo));
        // The first filter record, compared whole; the 3 and the two nulls sit in the same
        // positions in the other Filtro records below.
        Assert.Equal(new IRepositorioDeFiltrosOfertaVenta.Filtro("CLASIFCLI1", "ZON", "Zona", "S", "N", 3, null, null, "NOR", "Norte"), l_lista.First());
        Assert.Equal(["Aceptado", "Pendiente", "Rechazado"], l_filtros.DameEstados("G1", "E1", sinFiltro, new Ordenacion("descrip"), null, null).Select(v => v.p_descrip));
        // The types are sorted by code descending, which puts OF2 before OF.
        Assert.Equal(["OF2", "OF"], l_filtros.DameTipos("G1", "E1", sinFiltro, new Ordenacion("cod", true), null, null).Select(v => v.p_cod));
        // Page 1 of 2 gives NOR and SUR, and page 2 holds only CEN, so CLASIFCLI1 has three values
        // in the order NOR, SUR, CEN.
        Assert.Equal(["NOR", "SUR"], l_filtros.DameValores("G1", "E1", "CLASIFCLI1", sinFiltro, 1, 2).Select(v => v.p_cod));
        Assert.Equal(new IRepositorioDeFiltrosOfertaVenta.Valor("CEN", "Centro", null), Assert.Single(l_filtros.DameValores("G1", "E1", "CLASIFCLI1", sinFiltro, 2, 2)));
    }

    [Fact]
    public void Filtros_de_pedidos_de_venta_segun_el_grupo()
    {
        var l_filtros = Peticiones.Repositorio<IRepositorioDeFiltrosPedidoVenta>();

        Assert.Equal(["CLASIFCLI1"], l_filtros.DameLista("G1", "E1").Select(f => f.Campo));
        // G2/E3 adds CLASIFPROD1 to the fields G1/E1 has.
        Assert.Equal(["CLASIFCLI1", "CLASIFPROD1"], l_filtros.DameLista("G2", "E3").Select(f => f.Campo));
        Assert.Equal(["P", "A", "R"], l_filtros.DameEstados("G1", "E1", sinFiltro, null, null, null).Select(v => v.Cod));
        // The same repository gives three states for G1/E1 but only P for G2/E3.
        Assert.Equal(["P"], l_filtros.DameEstados("G2", "E3", sinFiltro, null, null, null).Select(v => v.Cod));
        Assert.Equal(["PV", "PV2"], l_filtros.DameTipos("G1", "E1", sinFiltro, null, null, null).Select(v => v.Cod));
        // G2/E3 has no order types at all.
        Assert.Empty(l_filtros.DameTipos("G2", "E3", sinFiltro, null, null, null));
        // G1/E1 has no CLASIFPROD1 values, since that field is listed only for G2/E3 above.
        Assert.Empty(l_filtros.DameValores("G1", "E1", "CLASIFPROD1", sinFiltro, null, null));
        Assert.Equal(["ELE", "FON", "HER"], l_filtros.DameValores("G2", "E3", "CLASIFPROD1", sinFiltro, null, null).Select(v => v.Cod));
    }

    [Fact]
    public void Filtros_de_pedidos_de_compra_en_el_idioma_de_la_peticion()
    {
        var l_filtros = EnIngles<IRepositorioDeFiltrosPedidoCompra>();

        // Only one filter is listed, and its record is still built with the Spanish texts seeded
        // for it.
        Assert.Equal(new IRepositorioDeFiltrosPedidoCompra.Filtro("CLASIFCLI2", "SEC", "Sector", "S", "N", 3, null, null, "IND", "Industria"), Assert.Single(l_filtros.DameListaClatip("G1", "E1")));
        // The state descriptions come back in English because the request was opened with "en-GB".
        Assert.Equal(["Pending", "Closed"], l_filtros.DameEstados("G1", "E1", sinFiltro, null, null, null).Select(v => v.Descrip));
        Assert.Equal(["PC"], l_filtros.DameTiposPedido("G1", "E1", sinFiltro, null, null, null).Select(v => v.Cod));
        // The condition on cod narrows the CLASIFCLI2 values to CON alone.
        Assert.Equal(new IRepositorioDeFiltrosPedidoCompra.Valor("CON", "Construcción"), Assert.Single(l_filtros.DameValoresFiltros("G1", "E1", "CLASIFCLI2", Condicion.Crea("(cod:'CON')"), null, null)));
    }

    [Fact]
    public void Filtros_de_albaranes_de_venta()
    {
        var l_filtros = Peticiones.Repositorio<IRepositorioDeFiltrosAlbaranVenta>();

        Assert.Equal(["CLASIFCLI1", "CLASIFCLI2"], l_filtros.DameLista("G1", "E1").Select(f => f.Campo));
        // A null sort is accepted here. Filtering on cod 'R' leaves a single state, whose third
        // member is null.
        Assert.Equal(new IRepositorioDeFiltrosAlbaranVenta.Valor("R", "Rechazado", null), Assert.Single(l_filtros.DameEstados("G1", "E1", Condicion.Crea("(cod:'R')"), null!, null, null)));
        Assert.Equal(["AV"], l_filtros.DameTipos("G1", "E1", sinFiltro, null!, null, null).Select(v => v.Cod));
        Assert.Equal(["IND", "CON"], l_filtros.DameValores("G1", "E1", "CLASIFCLI2", sinFiltro, null, null).Select(v => v.Cod));
        // The filter field CLASIFCLI2 becomes a condition on the delivery note list, and only note
        // 3 matches CON.
        Assert.Equal([3], Peticiones.Repositorio<IRepositorioDeAlbaranesVenta>().DameListaAlbaranes("G1", "E1", Condicion.Crea("(clasifcli2:'CON')"), null!, null, null).Elementos.Select(a => a.N_ALBARAN));
    }

    [Fact]
    public void Filtros_de_albaranes_de_compra()
    {
        var l_filtros = Peticiones.Repositorio<IRepositorioDeFiltrosAlbaranCompra>();

        // Unlike the sales quote filter on the same field, this record carries SUR and "Sur" in
        // its last two positions.
        Assert.Equal(new IRepositorioDeFiltrosAlbaranCompra.Filtro("CLASIFCLI1", "ZON", "Zona", "S", "N", 3, null, null, "SUR", "Sur"), Assert.Single(l_filtros.DameLista("G1", "E1")));
        Assert.Equal(["C", "P"], l_filtros.DameEstados("G1", "E1", sinFiltro, new Ordenacion("cod"), null, null).Select(v => v.Cod));
        Assert.Equal(["AC"], l_filtros.DameTipos("G1", "E1", sinFiltro, null!, null, null).Select(v => v.Cod));
        // The descriptions follow the same NOR, SUR, CEN order seen for the sales quote values.
        Assert.Equal(["Norte", "Sur", "Centro"], l_filtros.DameValores("G1", "E1", "CLASIFCLI1", sinFiltro, null, null).Select(v => v.Descrip));
    }

    [Fact]
    public void Filtros_de_facturas_de_venta_hasta_el_nivel_del_arbol()
    {
        var l_filtros = Peticiones.Repositorio<IRepositorioDeFiltrosFacturaVenta>();

        Assert.Equal(["CLASIFCLI1"], l_filtros.DameLista("G1", "E1").Select(f => f.p_campo));
        Assert.Equal(["FV"], l_filtros.DameTipos("G1", "E1", sinFiltro, null!, null, null).Select(v => v.p_cod));
        // The same call gives type FV for G1/E1 and FR for G2/E3.
        Assert.Equal(["FR"], l_filtros.DameTipos("G2", "E3", sinFiltro, null!, null, null).Select(v => v.p_cod));
        // The condition filters on the description, not the code, and returns SUR.
        Assert.Equal(["SUR"], l_filtros.DameValores("G1", "E1", "CLASIFCLI1", Condicion.Crea("(descrip:'Sur')"), null, null).Select(v => v.p_cod));
    }

    [Fact]
    public void Filtros_de_facturas_de_compra_segun_la_empresa()
    {
        var l_filtros = Peticiones.Repositorio<IRepositorioDeFiltrosFacturaCompra>();

        Assert.Equal(["CLASIFCLI2"], l_filtros.DameLista("G1", "E1").Select(f => f.p_campo));
        // Company E2 of the same group has no fields.
        Assert.Empty(l_filtros.DameLista("G1", "E2"));
        Assert.Equal(["FC"], l_filtros.DameTipos("G1", "E1", sinFiltro, null!, null, null).Select(v => v.p_cod));
        Assert.Equal(["IND", "CON"], l_filtros.DameValores("G1", "E1", "CLASIFCLI2", sinFiltro, null, null).Select(v => v.p_cod));
        // E2 also has no values for the field E1 uses.
        Assert.Empty(l_filtros.DameValores("G1", "E2", "CLASIFCLI2", sinFiltro, null, null));
    }

    [Fact]
    public void Filtros_de_vencimientos_de_facturas_de_venta()
    {
        var l_filtros = Peticiones.Repositorio<IRepositorioDeFiltrosVencimientosFacturaVenta>();

        Assert.Equal(["CLASIFCLI1"], l_filtros.DameLista("G1", "E1").Select(f => f.Campo));
        // Sorted by description, page 1 of size 2 returns the first two states.
        Assert.Equal(["Cobrado", "Devuelto"], l_filtros.DameEstados("G1", "E1", sinFiltro, new Ordenacion("descrip"), 1, 2).Select(v => v.Descrip));
        // The effect types are in English and sorted by description descending, so "Transfer"
        // comes before "Receipt" on page 1.
        Assert.Equal(["Transfer", "Receipt"], EnIngles<IRepositorioDeFiltrosVencimientosFacturaVenta>().DameTiposEfecto("G1", "E1", sinFiltro, new Ordenacion("descrip", true), 1, 2).Select(v => v.Descrip));
        Assert.Equal(["FV"], l_filtros.DameTipos("G1", "E1", sinFiltro, null, null, null).Select(v => v.Cod));
        // Page 3 of size 1 is the third value, CEN, in the same order as elsewhere.
        Assert.Equal(["CEN"], l_filtros.DameValores("G1", "E1", "CLASIFCLI1", sinFiltro, 3, 1).Select(v => v.Cod));
    }

    [Fact]
    public void Filtros_de_articulos_con_su_jerarquia()
    {
        var l_filtros = Peticiones.Repositorio<IRepositorioDeFiltrosArticulo>();

        // The second field is CLASIFPROD2 with FAM in the position where the first field has null,
        // and both of its last two members are null.
        Assert.Equal(
            [new("CLASIFPROD1", "FAM", "Familia", "N", "N", 3, null, null, "ELE", "Electricidad"), new("CLASIFPROD2", "SUB", "Subfamilia", "N", "N", 3, null, "FAM", null, null)],
            l_filtros.DameLista("G1", "E1"));
        // Filtering CLASIFPROD2 values on padre 'ELE' returns only the children of ELE, each
        // record repeating that parent code.
        Assert.Equal(
            [new("CAB", "Cables", "ELE"), new IRepositorioDeFiltrosArticulo.ValorDeFiltro("ILU", "Iluminación", "ELE")],
            l_filtros.DameValores("G1", "E1", "CLASIFPROD2", Condicion.Crea("(padre:'ELE')"), null, null));
    }

    [Fact]
    public void Filtros_de_clientes()
    {
        var l_filtros = Peticiones.Repositorio<IRepositorioDeFiltrosCliente>();

        var l_lista = l_filtros.DameLista("G1", "E1");
        Assert.Equal(["CLASIFCLI1", "CLASIFCLI2"], l_lista.Select(f => f.Campo));
        // The first filter carries ZON, CEN and "Centro".
        Assert.Equal(("ZON", "CEN", "Centro"), (l_lista.First().Ggclatip_cod, l_lista.First().Ggclasif_cod, l_lista.First().Descrip_cli));
        Assert.Equal(["IND", "CON"], l_filtros.DameValores("G1", "E1", "CLASIFCLI2", sinFiltro, null, null).Select(v => v.Cod));
    }

    [Fact]
    public void Filtros_de_consumos_de_cliente()
    {
        var l_filtros = Peticiones.Repositorio<IRepositorioDeFiltrosConsumosCliente>();

        Assert.Equal(["CLASIFPROD1", "CLASIFPROD2"], l_filtros.DameLista("G1", "E1").Select(f => f.p_campo));
        // Page 2 of size 2 holds a single value, HER, so CLASIFPROD1 has three values here.
        Assert.Equal(new IRepositorioDeFiltrosConsumosCliente.Valor("HER", "Herramientas", null), Assert.Single(l_filtros.DameValores("G1", "E1", "CLASIFPROD1", sinFiltro, 2, 2)));
    }
}
