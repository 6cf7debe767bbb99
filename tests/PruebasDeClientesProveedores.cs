/*
 * Tests the supplier and business-name repositories. On the supplier side it covers lists by user
 * type, the supplier file with its business name and payment condition, verification codes, and
 * each supplier's addresses, contacts and observations. On the business-name side it covers lists,
 * conditions, contacts and addresses. Customer codes passed to the supplier methods find nothing
 * there.
 */
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Filtros;
using static Dalrazo.Api.Abstracciones.B2B.Repositorios.IRepositorioDeProveedores;

namespace Dalrazo.Pruebas;

/// <summary>
/// Suppliers and business names (area Clientes).
/// </summary>
public class PruebasDeClientesProveedores
{
    private static readonly Condicion todos = Condicion.Crea("()");

    [Fact]
    public void Proveedores_se_listan_por_usuario_y_su_ficha_lleva_razon_social_y_condicion()
    {
        var l_proveedores = Peticiones.Repositorio<IRepositorioDeProveedores>();

        // The true flag reverses the name order, putting 2002 first. Type P with 2002 narrows the
        // list to that one supplier.
        Assert.Equal([2002, 2001], l_proveedores.DameListaProveedor("G1", "E1", "A", null, todos, new Ordenacion("ggclipr_nom", true), null, null).Select(p => p.Ggclipr_cod));
        Assert.Equal([2002], l_proveedores.DameListaProveedor("G1", "E1", "P", 2002, todos, null, null, null).Select(p => p.Ggclipr_cod));

        // The file resolves codes into names: business name, town, province, payment form, first
        // payment day and language. Customer 1001 gives null rather than an exception.
        var l_proveedor = l_proveedores.DameFichaProveedor("G1", "E1", 2001, "A", null)!;
        Assert.Equal(("Suministros Eléctricos SA", "Alcalá de Henares", "Madrid", "Giro a 30 días", 10, "Español"),
                     (l_proveedor.Rsocial_nom, l_proveedor.Poblac_nom, l_proveedor.Provi_nom, l_proveedor.Rsoccondi.Fpago_des, l_proveedor.Rsoccondi.Diapag1, l_proveedor.Idiomas_des));
        Assert.Null(l_proveedores.DameFichaProveedor("G1", "E1", 1001, "A", null));
    }

    [Fact]
    public void VerificaProveedor_da_cada_codigo()
    {
        var l_proveedores = Peticiones.Repositorio<IRepositorioDeProveedores>();

        // An unknown group gives EmpresaGrupoNoExiste, while a customer's code gives
        // ProveedorNoExiste.
        Assert.Equal(VerificacionProveedor.Correcto, l_proveedores.VerificaProveedor("G1", "E1", 2002));
        Assert.Equal(VerificacionProveedor.EmpresaGrupoNoExiste, l_proveedores.VerificaProveedor("G9", "E1", 2002));
        Assert.Equal(VerificacionProveedor.ProveedorNoExiste, l_proveedores.VerificaProveedor("G1", "E1", 1001));
    }

    [Fact]
    public void Direcciones_contactos_y_observaciones_del_proveedor()
    {
        var l_proveedores = Peticiones.Repositorio<IRepositorioDeProveedores>();

        // Ordered by address code, FAC comes before ENV. Supplier 2002 has no addresses at all.
        Assert.Equal(["FAC", "ENV"], l_proveedores.DameListaDireccion("G1", 2001, todos, new Ordenacion("rsocdir_cod"), null, null).Select(d => d.Tipo));
        // The pattern turns a null file into default, so a missing address fails the comparison
        // instead of throwing.
        Assert.Equal(("Muelle", "Vía Complutense 52", "España"), l_proveedores.DameFichaDireccion("G1", 2001, "ENV") is { } d ? (d.Rsocdir_nom, d.Dir, d.Paises_nom) : default);
        Assert.Empty(l_proveedores.DameListaDireccion("G1", 2002, todos, null, null, null));

        // Names with an apostrophe go through both the list and the keyed lookup, and a missing
        // email stays null.
        Assert.Equal(["Jordi d'Ors", "Marta Ríos"], l_proveedores.DameListaContactos("G1", 2001, todos, new Ordenacion("nombre"), null, null).Select(c => c.Nombre));
        Assert.Equal(new Contacto("LOG", "Jordi d'Ors", "600000005", null), l_proveedores.DameContacto("G1", 2001, "LOG", "Jordi d'Ors"));
        // Asking the supplier repository for a customer's contact gives null.
        Assert.Null(l_proveedores.DameContacto("G1", 1001, "COM", "Ana Martín"));

        Assert.Equal(VerificacionProveedor.Correcto, l_proveedores.VerificaContacto("G1", 2001, "COM", "Marta Ríos"));
        // The same contact under the wrong type gives ContactoErroneo, and an unknown supplier
        // throws NotSupportedException.
        Assert.Equal(VerificacionProveedor.ContactoErroneo, l_proveedores.VerificaContacto("G1", 2001, "LOG", "Marta Ríos"));
        Assert.Throws<NotSupportedException>(() => l_proveedores.VerificaContacto("G1", 2999, "COM", "Marta Ríos"));

        Assert.Equal([new Observacion("CAL", "Calidad", "Certificado ISO 9001")], l_proveedores.DameListaObservacion("G1", "E1", 2001, todos, null, null, null));
    }

    [Fact]
    public void Razones_sociales_con_condiciones_contactos_y_direcciones()
    {
        var l_rsociales = Peticiones.Repositorio<IRepositorioDeRsociales>();

        // With company E1 the four seeded business names come back. A null company with a code
        // filter finds R1003, which is absent from the E1 list.
        Assert.Equal(["R1001", "R1002", "R2001", "R2002"], l_rsociales.DameLista("G1", "E1", todos, new Ordenacion("rsocial_cod"), null, null).Select(r => r.Rsocial_cod));
        var l_rsocial = Assert.Single(l_rsociales.DameLista("G1", null, Condicion.Crea("(rsocial_cod:'R1003')"), null, 1, 10));
        Assert.Equal(("Distribuciones Centro SL", "Calle Toledo 3", "Madrid", "España", "910000003"),
                     (l_rsocial.Rsocial_nom, l_rsocial.Dir, l_rsocial.Provi_nom, l_rsocial.Paises_nom, l_rsocial.Telefonos));

        // Conditions, contacts and addresses are read by business-name code alone, with no
        // company.
        Assert.Equal([("1", "Giro a 30 días"), ("2", "Contado")], l_rsociales.DameListaCondicion("G1", "R1001", todos, new Ordenacion("cod"), null, null).Select(c => (c.Cod, c.Fpago_des)));
        Assert.Equal(["Jorge Norte"], l_rsociales.DameListaContactos("G1", "R1001", todos, null, null, null).Select(c => c.Nombre));
        Assert.Equal(["Sede", "Almacén"], l_rsociales.DameListaDireccion("G1", "R1001", todos, new Ordenacion("rsocdir_cod"), null, null).Select(d => d.Rsocdir_nom));

        // VerificaRsocial needs only the business-name code.
        Assert.Equal(IRepositorioDeRsociales.VerificacionRsocial.Correcto, l_rsociales.VerificaRsocial("R2002"));
        Assert.Equal(IRepositorioDeRsociales.VerificacionRsocial.RsocialNoExiste, l_rsociales.VerificaRsocial("R9"));
    }
}
