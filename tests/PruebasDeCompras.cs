/*
 * Tests delivery notes through both repositories, sales and purchase. It covers lists narrowed to
 * the requesting user, paging, each note's header with its totals, and its lines, addresses,
 * discounts and surcharges. It also checks the verification codes for whole notes and for single
 * lines. Users built here for the supplier and for a stranger join the seeded customer and agent
 * requests. The two repositories report the same situations with different enum values, which is
 * why each verification test carries its own mapping.
 */
using Dalrazo.Api.Abstracciones.B2B.Modelos;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Filtros;
using Dalrazo.Modelos;
using AV = Dalrazo.Api.Abstracciones.B2B.Repositorios.IRepositorioDeAlbaranesVenta;
using AC = Dalrazo.Api.Abstracciones.B2B.Repositorios.IRepositorioDeAlbaranesCompra;

namespace Dalrazo.Pruebas;

/// <summary>
/// Delivery notes of both sides on the seed: sales notes AV 1 (customer 1001, open), AV 2 (1001, closed),
/// AV 3 (1002); purchase notes AC 1 (supplier 2001, agent 10, open), AC 2 (2001, agent 11, closed).
/// </summary>
public class PruebasDeCompras
{
    /// <summary>
    /// The supplier 2001's portal user, and a user of the same customer or supplier who took none of its documents.
    /// </summary>
    public static readonly UsuarioDePeticion Proveedor = new(new IdUsuario("proveedor@ejemplo.es"), "P", "JLOPEZ", 2001, null, 2001);

    /// <summary>
    /// Builds the stranger for any customer or supplier code, so one helper serves sales note 1
    /// (customer 1001) and purchase note 1 (supplier 2001).
    /// </summary>
    public static UsuarioDePeticion Otro(int p_ggclipr_cod) => new(new IdUsuario("otro@ejemplo.es"), "C", "OTRO", p_ggclipr_cod, null, p_ggclipr_cod);

    public static readonly Condicion Todo = Condicion.Crea("()");

    [Fact]
    public void Albaranes_de_venta_del_usuario_con_lineas_direcciones_y_pie()
    {
        var l_repositorio = Peticiones.Repositorio<IRepositorioDeAlbaranesVenta>(Peticiones.Cliente);

        // Descending by note number, page 2 of size 1 gives note 1. This shows that true reverses
        // the order and that pages count from 1.
        var l_pagina = l_repositorio.DameListaAlbaranes("G1", "E1", Todo, new Ordenacion("n_albaran", true), 2, 1);
        Assert.Equal((1, 2, 1), (Assert.Single(l_pagina.Elementos).N_ALBARAN, l_pagina.Pagina, l_pagina.ElementosPorPagina));
        // The customer sees its notes 1 and 2, while the default user also sees note 3. The
        // customer's request for note 3's file gives null.
        Assert.Equal([1, 2], l_repositorio.DameListaAlbaranes("G1", "E1", Todo, null!, null, null).Elementos.Select(a => a.N_ALBARAN));
        Assert.Equal([1, 2, 3], Peticiones.Repositorio<IRepositorioDeAlbaranesVenta>().DameListaAlbaranes("G1", "E1", Todo, null!, null, null).Elementos.Select(a => a.N_ALBARAN));
        Assert.Null(l_repositorio.DameFichaAlbaranes("G1", "E1", "AV", 3));

        var l_albaran = l_repositorio.DameFichaAlbaranes("G1", "E1", "AV", 1)!;
        Assert.Equal(("Albarán de venta", "Ferretería Norte", "Luis Pardo", "Pendiente", "REF-A1", "NOR", "Euro", "N"),
            (l_albaran.GGALBTIP_DES, l_albaran.GGCLIPR_NOM, l_albaran.GVAGENTE_NOM, l_albaran.GGESTADO_DES, l_albaran.SU_REF_ALB, l_albaran.CLASIFCLI1, l_albaran.MONEDAS_DES, l_albaran.HIST_SN));
        Assert.Equal((new DateTime(2026, 2, 10), 233m, 4.66m, 2.28m, 48.43m, 279.05m),
            (l_albaran.F_ALBARAN, l_albaran.IMPORTE_LINEAS, l_albaran.IMPORTE_DTO, l_albaran.IMPORTE_REC, l_albaran.IMPORTE_IMPU, l_albaran.IMPORTE_TOTAL));

        Assert.Equal([125m, 108m], l_repositorio.DameListaLineas("G1", "E1", "AV", 1, Todo, null!, null, null).Select(l => l.IMPTEPARCIAL));
        var l_linea = l_repositorio.DameFichaLinea("G1", "E1", "AV", 1, 2)!;
        Assert.Equal(("A002", 4m, 30m, 10m), (l_linea.GAART_COD, l_linea.CANT, l_linea.ANC, l_linea.PJ_DTOMED));

        // Ordered by type, the addresses list ENV then FAC, and FAC carries resolved province and
        // country names.
        Assert.Equal(["ENV", "FAC"], l_repositorio.DameListaDireccion("G1", "E1", "AV", 1, Todo, new Ordenacion("tipo"), null, null).Select(d => d.TIPO));
        var l_direccion = l_repositorio.DameFichaDireccion("G1", "E1", "AV", 1, "FAC")!;
        Assert.Equal(("Gran Vía 20", "Valencia", "España"), (l_direccion.DIR, l_direccion.PROVI_NOM, l_direccion.PAISES_NOM));

        var l_descuento = Assert.Single(l_repositorio.DameListaDescuentos("G1", "E1", "AV", 1, Todo, null!, null, null));
        Assert.Equal(("PP", 233m, 2m, 4.66m), (l_descuento.GGDTOTIP_COD, l_descuento.BASEIMP, l_descuento.PJ_DTO, l_descuento.IMPORTE));
        var l_recargo = Assert.Single(l_repositorio.DameListaRecargos("G1", "E1", "AV", 1, Todo, null!, null, null));
        Assert.Equal((228.34m, 1m, 2.28m), (l_recargo.BASEIMP, l_recargo.PJ_DTO, l_recargo.IMPORTE));
    }

    /// <summary>
    /// Codes: 0 the user's open note, 1 another customer's or agent's (AV 3), 2 another user's, 3 closed (AV 2).
    /// </summary>
    [Fact]
    public void Verifica_albaran_de_venta_por_codigo_y_permiso()
    {
        var l_cliente = Peticiones.Repositorio<IRepositorioDeAlbaranesVenta>(Peticiones.Cliente);
        var l_otro = Peticiones.Repositorio<IRepositorioDeAlbaranesVenta>(Otro(1001));

        // Following the summary: the user's open note passes with No. Note 3 is NoEncontrado for
        // the customer and the agent alike. The stranger gets SinPermisos. Closed note 2 passes
        // only with Cualquiera.
        Assert.Equal(AV.VerificacionAlbaran.Correcto, l_cliente.VerificaAlbaran("G1", "E1", "AV", 1, AV.Permite.No));
        Assert.Equal(AV.VerificacionAlbaran.NoEncontrado, l_cliente.VerificaAlbaran("G1", "E1", "AV", 3, AV.Permite.Cualquiera));
        Assert.Equal(AV.VerificacionAlbaran.NoEncontrado, l_cliente.VerificaAlbaran("G1", "E1", "AV", 3, AV.Permite.No));
        Assert.Equal(AV.VerificacionAlbaran.NoEncontrado, Peticiones.Repositorio<IRepositorioDeAlbaranesVenta>(Peticiones.Agente).VerificaAlbaran("G1", "E1", "AV", 3, AV.Permite.No));
        Assert.Equal(AV.VerificacionAlbaran.SinPermisos, l_otro.VerificaAlbaran("G1", "E1", "AV", 1, AV.Permite.Cualquiera));
        Assert.Equal(AV.VerificacionAlbaran.SinPermisos, l_otro.VerificaAlbaran("G1", "E1", "AV", 1, AV.Permite.No));
        Assert.Equal(AV.VerificacionAlbaran.Correcto, l_cliente.VerificaAlbaran("G1", "E1", "AV", 2, AV.Permite.Cualquiera));
        Assert.Equal(AV.VerificacionAlbaran.NoEncontrado, l_cliente.VerificaAlbaran("G1", "E1", "AV", 2, AV.Permite.No));
        // A Permite value outside the enum throws NotSupportedException.
        Assert.Throws<NotSupportedException>(() => l_cliente.VerificaAlbaran("G1", "E1", "AV", 1, (AV.Permite)9));
    }

    [Fact]
    public void Verifica_linea_de_albaran_de_venta_tras_su_cabecera()
    {
        var l_cliente = Peticiones.Repositorio<IRepositorioDeAlbaranesVenta>(Peticiones.Cliente);

        Assert.Equal(AV.VerificacionAlbaran.Correcto, l_cliente.VerificaLinea("G1", "E1", "AV", 1, 2, AV.Permite.No));
        Assert.Equal(AV.VerificacionAlbaran.NoEncontrado, l_cliente.VerificaLinea("G1", "E1", "AV", 1, 9, AV.Permite.Cualquiera));
        Assert.Equal(AV.VerificacionAlbaran.SinPermisos, Peticiones.Repositorio<IRepositorioDeAlbaranesVenta>(Otro(1001)).VerificaLinea("G1", "E1", "AV", 1, 1, AV.Permite.No));
        Assert.Equal(AV.VerificacionAlbaran.Correcto, l_cliente.VerificaLinea("G1", "E1", "AV", 2, 1, AV.Permite.Cualquiera));
        Assert.Equal(AV.VerificacionAlbaran.NoEncontrado, l_cliente.VerificaLinea("G1", "E1", "AV", 2, 1, AV.Permite.No));
    }

    [Fact]
    public void Albaranes_de_compra_por_proveedor_y_agente_con_lineas_direcciones_y_pie()
    {
        var l_repositorio = Peticiones.Repositorio<IRepositorioDeAlbaranesCompra>();

        // Descending by date puts note 2 before note 1. The agent sees only note 1, the customer
        // sees none, and page 2 of size 1 in default order gives note 2.
        Assert.Equal([2, 1], l_repositorio.DameListaAlbaranes("G1", "E1", Todo, new Ordenacion("f_albaran", true), null, null).Select(a => a.N_albaran));
        Assert.Equal([1], Peticiones.Repositorio<IRepositorioDeAlbaranesCompra>(Peticiones.Agente).DameListaAlbaranes("G1", "E1", Todo, null!, null, null).Select(a => a.N_albaran));
        Assert.Empty(Peticiones.Repositorio<IRepositorioDeAlbaranesCompra>(Peticiones.Cliente).DameListaAlbaranes("G1", "E1", Todo, null!, null, null));
        Assert.Equal([2], l_repositorio.DameListaAlbaranes("G1", "E1", Todo, null!, 2, 1).Select(a => a.N_albaran));

        var l_albaran = l_repositorio.DameFichaAlbaranes("G1", "E1", "AC", 1);
        Assert.Equal(("Albarán de compra", 2001, "ALB-2001-7", "N"), (l_albaran.Ggalbtip_des, l_albaran.Ggclipr_cod, l_albaran.Su_ref_alb, l_albaran.Hist_sn));
        // Worked: 350 + 342 = 692. Less the 20.76 discount, that leaves 671.24, the surcharge
        // base. Then 671.24 + 6.71 + 142.37 tax = 820.32.
        Assert.Equal((692m, 20.76m, 6.71m, 142.37m, 820.32m), (l_albaran.Importe_lineas, l_albaran.Importe_dto, l_albaran.Importe_rec, l_albaran.Importe_impu, l_albaran.Importe_total));
        // Note 2 reads Hist_sn S, against N for note 1.
        Assert.Equal("S", l_repositorio.DameFichaAlbaranes("G1", "E1", "AC", 2).Hist_sn);

        Assert.Equal([350m, 342m], l_repositorio.DameListaLineas("G1", "E1", "AC", 1, Todo, null!, null, null).Select(l => l.Importe));
        Assert.Equal(("A002", 5m), (l_repositorio.DameFichaLinea("G1", "E1", "AC", 1, 2).Gaart_cod, l_repositorio.DameFichaLinea("G1", "E1", "AC", 1, 2).Pj_dtomed));
        Assert.Equal(2, l_repositorio.DameListaDireccion("G1", "E1", "AC", 1, Todo, null!, null, null).Count());
        Assert.Equal("Calle Mayor 1", l_repositorio.DameFichaDireccion("G1", "E1", "AC", 1, "ENV").Dir);
        Assert.Equal(("PPC", 692m, 20.76m), l_repositorio.DameListaDescuentos("G1", "E1", "AC", 1, Todo, null!, null, null).Select(d => (d.Ggdtotip_cod, d.Base, d.Importe)).Single());
        Assert.Equal((671.24m, 6.71m), l_repositorio.DameListaRecargos("G1", "E1", "AC", 1, Todo, null!, null, null).Select(d => (d.Base, d.Importe)).Single());
    }

    /// <summary>
    /// This repository maps 1 (not the user's) to no authorisation and 2 (another user's) to does not exist.
    /// </summary>
    [Fact]
    public void Verifica_albaran_de_compra_y_su_linea_por_codigo_y_permiso()
    {
        var l_proveedor = Peticiones.Repositorio<IRepositorioDeAlbaranesCompra>(Proveedor);
        var l_otro = Peticiones.Repositorio<IRepositorioDeAlbaranesCompra>(Otro(2001));

        // Following the summary: the supplier's open note 1 passes even for Modificar. Nonexistent
        // note 9 gives ERROR_SIN_AUTORIZACION for both permissions. The stranger gets
        // ERROR_NO_EXISTE. Closed note 2 passes for Ver only.
        Assert.Equal(AC.VerificacionAlbaran.EJECUCION_CORRECTA, l_proveedor.VerificaAlbaran("G1", "E1", "AC", 1, AC.Permite.Modificar));
        Assert.Equal(AC.VerificacionAlbaran.ERROR_SIN_AUTORIZACION, l_proveedor.VerificaAlbaran("G1", "E1", "AC", 9, AC.Permite.Ver));
        Assert.Equal(AC.VerificacionAlbaran.ERROR_SIN_AUTORIZACION, l_proveedor.VerificaAlbaran("G1", "E1", "AC", 9, AC.Permite.Modificar));
        Assert.Equal(AC.VerificacionAlbaran.ERROR_NO_EXISTE, l_otro.VerificaAlbaran("G1", "E1", "AC", 1, AC.Permite.Ver));
        Assert.Equal(AC.VerificacionAlbaran.ERROR_NO_EXISTE, l_otro.VerificaAlbaran("G1", "E1", "AC", 1, AC.Permite.Modificar));
        Assert.Equal(AC.VerificacionAlbaran.EJECUCION_CORRECTA, l_proveedor.VerificaAlbaran("G1", "E1", "AC", 2, AC.Permite.Ver));
        Assert.Equal(AC.VerificacionAlbaran.ERROR_SIN_AUTORIZACION, l_proveedor.VerificaAlbaran("G1", "E1", "AC", 2, AC.Permite.Modificar));
        // An undefined Permite value throws NotSupportedException here too.
        Assert.Throws<NotSupportedException>(() => l_proveedor.VerificaAlbaran("G1", "E1", "AC", 1, (AC.Permite)9));

        Assert.Equal(AC.VerificacionAlbaran.EJECUCION_CORRECTA, l_proveedor.VerificaLinea("G1", "E1", "AC", 1, 2, AC.Permite.Modificar));
        Assert.Equal(AC.VerificacionAlbaran.ERROR_SIN_AUTORIZACION, l_proveedor.VerificaLinea("G1", "E1", "AC", 1, 9, AC.Permite.Ver));
        Assert.Equal(AC.VerificacionAlbaran.ERROR_NO_EXISTE, l_otro.VerificaLinea("G1", "E1", "AC", 1, 1, AC.Permite.Ver));
        Assert.Equal(AC.VerificacionAlbaran.EJECUCION_CORRECTA, l_proveedor.VerificaLinea("G1", "E1", "AC", 2, 1, AC.Permite.Ver));
        Assert.Equal(AC.VerificacionAlbaran.ERROR_SIN_AUTORIZACION, l_proveedor.VerificaLinea("G1", "E1", "AC", 2, 1, AC.Permite.Modificar));
    }
}
