using System.Data;

namespace Dalrazo.Bd;

/// <summary>
/// Stand-in for CS_B2X_PKG: countries, provinces and towns (tables PAISES, PROVI, POBLAC).
/// </summary>
public static partial class Cs_b2x_pkg
{
    public static IEnumerable<IDAME_LISTA_PAISES> DAME_LISTA_PAISES(IDbTransaction p_transaccion, string? p_opciones)
        => p_transaccion.Tabla("PAISES").Resultado<IDAME_LISTA_PAISES>(p_opciones);

    public static IEnumerable<IDAME_LISTA_PROVI> DAME_LISTA_PROVI(IDbTransaction p_transaccion, string? p_paises_cod, string? p_opciones)
        => Provincias(p_transaccion).Donde("PAISES_COD", p_paises_cod).Resultado<IDAME_LISTA_PROVI>(p_opciones);

    /// <summary>
    /// The towns of the country and province given (either may be null), with their names joined.
    /// </summary>
    public static IEnumerable<IDAME_LISTA_POBLAC> DAME_LISTA_POBLAC(IDbTransaction p_transaccion, string? p_paises_cod, string? p_provi_cod, string? p_opciones)
        => (from l_poblacion in p_transaccion.Tabla("POBLAC").Donde("PAISES_COD", p_paises_cod).Donde("PROVI_COD", p_provi_cod)
            join l_provincia in Provincias(p_transaccion)
                on (l_poblacion.Valor("PAISES_COD"), l_poblacion.Valor("PROVI_COD")) equals (l_provincia.Valor("PAISES_COD"), l_provincia.Valor("PROVI_COD"))
            select new Fila(l_poblacion) { ["PAISES_NOM"] = l_provincia["PAISES_NOM"], ["PROVI_NOM"] = l_provincia["PROVI_NOM"] })
            .Resultado<IDAME_LISTA_POBLAC>(p_opciones);

    private static IEnumerable<Fila> Provincias(IDbTransaction p_transaccion)
        => from l_provincia in p_transaccion.Tabla("PROVI")
           join l_pais in p_transaccion.Tabla("PAISES") on l_provincia.Valor("PAISES_COD") equals l_pais.Valor("PAISES_COD")
           select new Fila(l_provincia) { ["PAISES_NOM"] = l_pais["PAISES_NOM"] };
}
