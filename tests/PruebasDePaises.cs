/*
 * Checks the countries repository: listing countries with a filter, a sort and optional paging,
 * and listing the towns of one country and province.
 */
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Filtros;

namespace Dalrazo.Pruebas;

public class PruebasDePaises
{
    [Fact]
    public void Lista_paises_y_poblaciones_filtrados_ordenados_y_paginados()
    {
        var l_paises = Peticiones.Repositorio<IRepositorioDePaises>();

        Assert.Equal(["ES", "FR", "PT"], l_paises.DameLista(Condicion.Crea("()"), new Ordenacion("paises_nom"), null, null).Select(p => p.Paises_cod));
        Assert.Equal("Francia", Assert.Single(l_paises.DameLista(Condicion.Crea("(paises_cod:'FR')"), null!, 1, 10)).Paises_nom);

        // Page 2 at 2 per page covers the third and fourth towns by name, and only Madrid is left
        // there.
        var l_poblaciones = l_paises.DameListaDePoblaciones("ES", "28", Condicion.Crea("()"), new Ordenacion("poblac_nom"), 2, 2);
        Assert.Equal(["Madrid"], l_poblaciones.Select(p => p.Poblac_nom));
    }
}
