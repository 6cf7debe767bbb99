/*
 * Tests for the user repository. A user is created, read, updated with JSON Patch operations and
 * deleted by email, always with "B2B" as the second argument. The user type decides which side its
 * code is read from, and that code gives the user's name. Users can be listed a page at a time or
 * by customer. The tests also check which fields an update changes when it goes through a request
 * opened for `Peticiones.Cliente` rather than through the repository from
 * `Peticiones.Repositorio`. `Cambio` builds every patch value as a JSON string, so the repository
 * has to convert values such as "1003" into numeric fields.
 */
using System.Text.Json;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Filtros;
using Dalrazo.Jsons.Modelos;
using Microsoft.Extensions.DependencyInjection;

namespace Dalrazo.Pruebas;

public class PruebasDeEmpresasUsuarios
{
    /// <summary>
    /// Serializes the value as a JSON string even for numeric paths such as /xxx_cod. The
    /// assertions then read those fields back as numbers, for example 1003.
    /// </summary>
    public static JsonPatchOperacion Cambio(string p_path, string p_valor) => new("replace", p_path, JsonSerializer.SerializeToElement(p_valor));

    [Fact]
    public void Un_usuario_se_crea_se_lee_se_actualiza_y_se_borra()
    {
        var l_usuarios = Peticiones.Repositorio<IRepositorioDeUsuarios>();

        // The email contains an apostrophe, and the same literal is used for every later call, so
        // each step has to handle it as an exact key. Only codes are passed here; the group and
        // company names checked below are looked up from G1 and E1.
        l_usuarios.CreaUsuario("o'neill@ejemplo.es", "B2B", "G1", "E1", "C", 1002, "JLOPEZ");
        var l_usuario = l_usuarios.DameUsuario("o'neill@ejemplo.es");
        Assert.Equal(("C", 1002, "JLOPEZ", "Grupo Norte", "Norte Suministros"), (l_usuario!.Tip_user, l_usuario.Xxx_cod, l_usuario.Usrnom_cod, l_usuario.Empgrupo_nom, l_usuario.Emp_nom));

        // The "test" operation requires /xxx_cod to still be "1002" before the two replacements
        // apply. Afterwards the group stays G1 and the company name follows the new company E2.
        l_usuarios.ActualizaUsuario("o'neill@ejemplo.es", "B2B", [new("test", "/xxx_cod", JsonSerializer.SerializeToElement("1002")), Cambio("/xxx_cod", "1003"), Cambio("/emp_cod", "E2")]);
        l_usuario = l_usuarios.DameUsuario("o'neill@ejemplo.es");
        Assert.Equal(("C", 1003, "G1", "E2", "Norte Distribución"), (l_usuario!.Tip_user, l_usuario.Xxx_cod, l_usuario.Empgrupo_cod, l_usuario.Emp_cod, l_usuario.Emp_nom));

        l_usuarios.BorraUsuario("o'neill@ejemplo.es", "B2B");
        Assert.Null(l_usuarios.DameUsuario("o'neill@ejemplo.es"));
    }

    [Fact]
    public void El_tipo_de_usuario_decide_de_que_lado_es_su_codigo_y_de_ahi_su_nombre()
    {
        var l_usuarios = Peticiones.Repositorio<IRepositorioDeUsuarios>();

        // C and X share code 1001, while P and S share 2001, so the names asserted below can be
        // compared by type.
        foreach (var (l_tipo, l_codigo) in new[] { ("C", 1001), ("P", 2001), ("S", 2001), ("X", 1001) })
            l_usuarios.CreaUsuario($"{l_tipo}@ejemplo.es", "B2B", "G1", "E1", l_tipo, l_codigo, "JLOPEZ");

        // The null-forgiving operator assumes every email created above can be read back.
        string? Nombre(string p_tipo) => l_usuarios.DameUsuario($"{p_tipo}@ejemplo.es")!.Nombre;
        Assert.Equal("Ferretería Norte", Nombre("C"));
        Assert.Equal("Suministros Eléctricos", Nombre("P"));
        Assert.Equal("Suministros Eléctricos", Nombre("S"));
        // X has the same code 1001 as C but does not get C's name, so for type X the name does not
        // come from that code.
        Assert.Equal("Juan López", Nombre("X"));
    }

    [Fact]
    public void Los_usuarios_se_listan_paginados_y_por_cliente()
    {
        var l_usuarios = Peticiones.Repositorio<IRepositorioDeUsuarios>();

        // The list is sorted by email and asks for page 2 with 2 per page, so it returns the third
        // and fourth addresses.
        var l_pagina = l_usuarios.DameLista(Condicion.Crea("()"), new Ordenacion("email"), 2, 2);
        Assert.Equal(["cliente@ejemplo.es", "compras@cliente1001.es"], l_pagina.Elementos.Select(u => u.Email));
        Assert.Equal((2, 2), (l_pagina.Pagina, l_pagina.ElementosPorPagina));

        var l_delCliente = l_usuarios.DameListaUsuariosXCliente("C", 1001);
        // The emails are sorted before comparing, so the check does not depend on the order
        // DameListaUsuariosXCliente returns.
        Assert.Equal(["cliente@ejemplo.es", "compras@cliente1001.es"], l_delCliente.Select(u => u.Email).Order());
        // Exactly one of the customer's users has language "en", and it carries the language
        // description and the culture "en-GB".
        Assert.Equal(("Inglés", "en-GB"), l_delCliente.Where(u => u.Idiomas_cod == "en").Select(u => (u.Idiomas_des, u.Culture_info)).Single());
    }

    [Fact]
    public void Quien_no_es_administrador_solo_cambia_la_empresa_de_un_usuario_o_la_suya()
    {
        // The repository is resolved from a request opened for Peticiones.Cliente instead of the
        // default one used by the other tests.
        var l_servicios = Peticiones.Abre(Peticiones.Cliente);
        var l_usuarios = l_servicios.GetRequiredService<IRepositorioDeUsuarios>();

        l_usuarios.ActualizaUsuario("compras@cliente1001.es", "B2B", [Cambio("/tip_user", "A"), Cambio("/xxx_cod", "1002"), Cambio("/empgrupo_cod", "G2"), Cambio("/emp_cod", "E2")]);
        var l_usuario = l_usuarios.DameUsuario("compras@cliente1001.es")!;
        // Of the four replacements, only /emp_cod took effect; the type, code and group keep their
        // earlier values.
        Assert.Equal(("C", 1001, "G1", "E2"), (l_usuario.Tip_user, l_usuario.Xxx_cod, l_usuario.Empgrupo_cod, l_usuario.Emp_cod));

        l_usuarios.ActualizaYo("cliente@ejemplo.es", "B2B", [Cambio("/empgrupo_cod", "G2"), Cambio("/emp_cod", "E3")]);
        l_usuario = l_usuarios.DameUsuario("cliente@ejemplo.es")!;
        // ActualizaYo on the caller's own email also ignores the group change and applies only the
        // company.
        Assert.Equal(("G1", "E3"), (l_usuario.Empgrupo_cod, l_usuario.Emp_cod));

        var l_administrador = Peticiones.Repositorio<IRepositorioDeUsuarios>();
        l_administrador.ActualizaUsuario("compras@cliente1001.es", "B2B", [Cambio("/tip_user", "P"), Cambio("/xxx_cod", "2001"), Cambio("/empgrupo_cod", "G2")]);
        l_usuario = l_administrador.DameUsuario("compras@cliente1001.es")!;
        // Through the default repository the type, code and group do change. With type P and code
        // 2001, Nombre becomes the same name that P and S get in the earlier test.
        Assert.Equal(("P", 2001, "G2", "E1", "Suministros Eléctricos"), (l_usuario.Tip_user, l_usuario.Xxx_cod, l_usuario.Empgrupo_cod, l_usuario.Emp_cod, l_usuario.Nombre));
    }
}
