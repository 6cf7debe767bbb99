/*
 * Tests the verification codes of the quote checks and the document helpers the quote repository
 * exposes through `IRepositorioDeDocumentos`. Each `VerificaOferta` case pairs a quote with a
 * `Permite` value and the expected `VerificacionOferta`. Chained checks show the first
 * non-acceptable verdict coming through. The document helpers return line data, prices and
 * validation results for shipping modes, document types and states.
 */
using Dalrazo.Api.Abstracciones.B2B.Modelos;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Modelos;
using static Dalrazo.Api.Abstracciones.B2B.Repositorios.IRepositorioDeOfertasVenta;

namespace Dalrazo.Pruebas;

/// <summary>
/// The verdicts of the quote checks as the customer's user sees them (OF/1 its own and open, OF/2
/// accepted, OF/3 of another user of the customer, OF/4 of another customer) and the line and
/// document checks that the quotes inherit from RepositorioDeDocumentos.
/// </summary>
public class PruebasDeOfertasVerificaciones
{
    private const string G = "G1", E = "E1";

    /// <summary>
    /// A minimal line record with a number, an optional article code and an optional quantity,
    /// passed to the document line helpers.
    /// </summary>
    private sealed record Linea(int N_lin, string? Gaart_cod, decimal? C_uni1) : IDocumentoLinea;

    [Fact]
    public void Cada_codigo_de_la_verificacion_y_cada_permite()
    {
        var l_ofertas = Peticiones.Repositorio<IRepositorioDeOfertasVenta>(Peticiones.Cliente);
        Assert.Equal(VerificacionOferta.ACEPTABLE, l_ofertas.VerificaOferta(G, E, "OF", 1, Permite.NADA));
        // OF/4 is blocked even when leadership is allowed.
        Assert.Equal(VerificacionOferta.BLOQUEADO, l_ofertas.VerificaOferta(G, E, "OF", 4, Permite.SOLO_SER_LIDER));
        // Quote 9 does not exist in the seed and is blocked even with SOLO_SER_LIDER.
        Assert.Equal(VerificacionOferta.BLOQUEADO, l_ofertas.VerificaOferta(G, E, "OF", 9, Permite.SOLO_SER_LIDER));
        Assert.Equal(VerificacionOferta.REQUIERE_SER_LIDER, l_ofertas.VerificaOferta(G, E, "OF", 3, Permite.SOLO_SER_LIDER));
        Assert.Equal(VerificacionOferta.BLOQUEADO, l_ofertas.VerificaOferta(G, E, "OF", 2, Permite.NADA));
        // OF/2 is blocked with NADA but accepted with SOLO_SER_LIDER.
        Assert.Equal(VerificacionOferta.ACEPTABLE, l_ofertas.VerificaOferta(G, E, "OF", 2, Permite.SOLO_SER_LIDER));

        var l_sin_usuario = Peticiones.Repositorio<IRepositorioDeOfertasVenta>(new UsuarioDePeticion(new IdUsuario("otro@ejemplo.es"), "C", null, 1001, null, 1001));
        Assert.Throws<NotSupportedException>(() => l_sin_usuario.VerificaOferta(G, E, "OF", 1, Permite.NADA));
    }

    [Fact]
    public void La_cadena_de_verificaciones_para_en_el_primer_veredicto_no_aceptable()
    {
        var l_ofertas = Peticiones.Repositorio<IRepositorioDeOfertasVenta>(Peticiones.Cliente);
        // The revision check passed in returns OF/3's REQUIRES_SER_LIDER verdict, and that is the
        // result even though the line itself is never judged.
        Assert.Equal(VerificacionOferta.REQUIERE_SER_LIDER, l_ofertas.VerificaLinea(G, E, "OF", 3, 1, 1, 1, Permite.NADA, l_ofertas.VerificaRevision));
        // Revision 1 of OF/1 is not the last one, so VerificaUltimaRevision blocks it.
        Assert.Equal(VerificacionOferta.BLOQUEADO, l_ofertas.VerificaUltimaRevision(G, E, "OF", 1, 1, Permite.NADA));
        // Revision 7 does not exist and is blocked even with SOLO_SER_LIDER.
        Assert.Equal(VerificacionOferta.BLOQUEADO, l_ofertas.VerificaRevision(G, E, "OF", 1, 7, Permite.SOLO_SER_LIDER));
        Assert.Equal(VerificacionOferta.ACEPTABLE, l_ofertas.VerificaLinea(G, E, "OF", 1, 2, 2, 3, Permite.NADA, l_ofertas.VerificaUltimaRevision));
    }

    [Fact]
    public void Datos_de_linea_precio_y_fecha_de_documento()
    {
        IRepositorioDeDocumentos l_documentos = Peticiones.Repositorio<IRepositorioDeOfertasVenta>();
        var l_fecha = new DateTime(2026, 3, 1);
        Assert.Equal(new IRepositorioDeDocumentos.LineaValida("Ferretería Norte", "Bombilla LED 10 W", "S", "5 a partir del 01/03/2030", 0m, l_fecha),
            l_documentos.DameDatosLinea(G, E, 1001, l_fecha, "A002", 5));
        var l_linea = l_documentos.DameDatosLineaFechaDocumento(G, E, 1001, l_fecha, new Linea(1, "A001", 50));
        // For A001 with quantity 50 the line is not split and C_uni2 equals the 50 ordered.
        Assert.Equal(("N", 50m), (l_linea.Split, l_linea.C_uni2));

        var l_edicion = l_documentos.DameDatosLineaEdicionFechaDocumento(G, E, "OFE", "OF", 1, 1001, l_fecha, new Linea(1, null, null));
        // A line with no article returns the customer and address names joined by " - ", null
        // article fields and an amount of 100.
        Assert.Equal(new IRepositorioDeDocumentos.LineaValida("Ferretería Norte - Polígono Sur 8", null, null, null, 100m, l_fecha), l_edicion);

        Assert.Equal(4.8m, l_documentos.DamePrecioLinea(G, E, 1001, l_fecha, "A003", 2));
        // Customer 1001's price for A003 is 4.8, the same price the quote tests use. An unknown
        // article gives null rather than throwing.
        Assert.Null(l_documentos.DamePrecioLinea(G, E, 1001, l_fecha, "ZZZ", 2));
    }

    [Fact]
    public void Modo_de_envio_tipo_y_estado_de_documento()
    {
        var l_documentos = Peticiones.Repositorio<IRepositorioDeOfertasVenta>();
        // A validation result carries a description and a validity flag. An unknown shipping mode
        // is invalid.
        Assert.Equal(new IRepositorioDeDocumentos.ResultadoValidacion("Agencia de transporte", true), l_documentos.DameDatosModoEnvio(G, E, "AGE"));
        Assert.False(l_documentos.DameDatosModoEnvio(G, E, "XXX").Valido);
        Assert.Equal(new IRepositorioDeDocumentos.ResultadoValidacion("Oferta", true), l_documentos.DameDatosTipoDocum(G, E, "OFE", "OF"));
        // Type OF is valid under "OFE" but not under "PED". When it is invalid, the message goes
        // where the description would be.
        Assert.Equal(new IRepositorioDeDocumentos.ResultadoValidacion("El tipo de documento OF no existe", false), l_documentos.DameDatosTipoDocum(G, E, "PED", "OF"));
        Assert.Equal(new IRepositorioDeDocumentos.ResultadoValidacion("Aceptado", true), l_documentos.DameDatosTipoEstado(G, E, "A"));
        // State "Z" is reported as invalid.
        Assert.False(l_documentos.DameDatosTipoEstado(G, E, "Z").Valido);
    }
}
