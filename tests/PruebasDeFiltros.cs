/*
 * Tests the filtering and paging helpers on their own. `Condicion.Crea` parses a "(field:'value',
 * …)" text into a field dictionary. `OpcionesDeLlamada` built from the listing or loading options
 * of `LlamadasDalrazo` filters, sorts and pages plain rows of `Dalrazo.Bd.Fila`.
 * `JsonPatch.Extrae` reads the test value and the new value for a single path out of a list of
 * patch operations.
 */
using System.Text.Json;
using Dalrazo.Bd.Llamadas;
using Dalrazo.Filtros;
using Dalrazo.Jsons.Modelos;

namespace Dalrazo.Pruebas;

public class PruebasDeFiltros
{
    [Fact]
    public void Condicion_lee_cada_campo_y_su_valor()
    {
        // The text mixes upper- and lower-case field names, a comma followed by a space, and a
        // value with an internal space.
        var l_condicion = Condicion.Crea("(ggofetip_cod:'OF',n_ofe:'12', nombre:'Ana María')");

        Assert.Equal(3, l_condicion.Campos.Count);
        // The lookup uses the upper-case key for a field written in lower case, so the dictionary
        // keys must match without regard to case.
        Assert.Equal("OF", l_condicion.Campos["GGOFETIP_COD"]);
        Assert.Equal("Ana María", l_condicion.Campos["nombre"]);
        // An empty condition "()" yields no fields rather than failing.
        Assert.Empty(Condicion.Crea("()").Campos);
    }

    [Fact]
    public void Las_opciones_de_listado_dan_la_pagina_pedida_y_las_de_carga_la_cortan_despues()
    {
        // Builds 25 rows where N runs from 1 to 25 as decimal and PAR is "S" for even N.
        var l_filas = Enumerable.Range(1, 25).Select(i => new Dalrazo.Bd.Fila { ["N"] = (decimal)i, ["PAR"] = i % 2 == 0 ? "S" : "N" }).ToArray();

        var l_listado = new OpcionesDeLlamada(LlamadasDalrazo.OpcionesListado(null, new Ordenacion("n"), 2, 10)).Aplica(l_filas);
        // Listing options apply the page: page 2 of size 10 skips rows 1–10 and returns N =
        // 11..20.
        Assert.Equal(Enumerable.Range(11, 10), l_listado.Select(f => (int)(decimal)f["N"]!));

        // Loading options filter PAR = 'S' and sort N descending, giving 24, 22, …, 2 (12 rows).
        // They do not cut the page, so DameListadoPaginado(2, 5) then skips 24..16 and returns 14,
        // 12, 10, 8, 6. If Aplica had already paged, this second step would find nothing on page
        // 2.
        var l_carga = new OpcionesDeLlamada(LlamadasDalrazo.OpcionesCarga(Condicion.Crea("(par:'S')"), new Ordenacion("n", true), 2, 5)).Aplica(l_filas);
        var l_pagina = l_carga.Select(f => (int)(decimal)f["N"]!).DameListadoPaginado(2, 5);
        Assert.Equal(new[] { 14, 12, 10, 8, 6 }, l_pagina.Elementos);
        Assert.Equal((2, 5), (l_pagina.Pagina, l_pagina.ElementosPorPagina));
    }

    [Fact]
    public void Extrae_da_si_esta_el_original_de_test_y_el_valor_nuevo()
    {
        JsonElement Json(object p_valor) => JsonSerializer.SerializeToElement(p_valor);
        var l_operaciones = new[]
        {
            new JsonPatchOperacion("test", "/c_uni1", Json(2m)),
            new JsonPatchOperacion("replace", "/c_uni1", Json(5m)),
            new JsonPatchOperacion("replace", "/comentario", Json("hola")),
            new JsonPatchOperacion("remove", "/su_ref")
        };

        // The result is (path present, value of the "test" operation, new value). /c_uni1 has
        // both, giving 2 and 5.
        Assert.Equal((true, 2m, 5m), JsonPatch.Extrae<decimal?>(l_operaciones, "/c_uni1"));
        // With only a replace, the original is null.
        Assert.Equal((true, null, "hola"), JsonPatch.Extrae<string>(l_operaciones, "/comentario"));
        // A "remove" counts as present with a null new value.
        Assert.Equal((true, null, null), JsonPatch.Extrae<string>(l_operaciones, "/su_ref"));
        // A path no operation touches gives false and two nulls.
        Assert.Equal((false, null, null), JsonPatch.Extrae<string>(l_operaciones, "/atte"));
    }
}
