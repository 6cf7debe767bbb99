/*
 * Sales-side ("V") offers are read, changed and checked here. Each operation is a thin wrapper
 * over stored procedures in Bd.Cs_b2x_pkg or Bd.Cs_b2x_verif_pkg, and all of them run on the
 * transaction held by the shared unit of work. Reads turn filters, ordering and paging into one
 * options string and map the returned rows to models. Updates unpack JSON Patch operations into
 * new value, previous value and an "S"/"N" flag for each field. Verification goes through offer,
 * revision, chapter and line in that order and stops at the first result that is not ACEPTABLE.
 * CreaOferta builds a complete offer in steps: header, chapters, lines, then a finalize call.
 */
namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios;
using Microsoft.Extensions.DependencyInjection;
using Api.Abstracciones.B2B.CasosDeUso.OfertasVenta;
using Api.Abstracciones.B2B.Repositorios;
using CasosDeUso.Atributos;
using Bd;
using Bd.Servicios;
using Api.Abstracciones.B2B.Modelos;
using System.Data;
using System;
using Jsons.Modelos;
using Utilidades;
using System.Linq;
using System.Collections.Generic;
using static Api.Abstracciones.B2B.Repositorios.IRepositorioDeOfertasVenta;
using Filtros;
using Idiomas.Modelos;
using Modelos;

/// <summary>
/// The attribute pairs the class with IRepositorioDeOfertasVenta and ServiceLifetime.Scoped. One
/// instance therefore lives per dependency-injection scope and uses that scope's unit of work,
/// language and user objects.
/// </summary>
[Repositorio(typeof(IRepositorioDeOfertasVenta), ServiceLifetime.Scoped)]
public class RepositorioDeOfertasVenta:RepositorioDeDocumentos, IRepositorioDeOfertasVenta {
    /// <summary>
    /// The transaction is read from the unit of work on every access, not stored once. Each
    /// procedure call below joins whatever transaction the unit of work holds at that moment.
    /// Commit and rollback are left to that unit of work.
    /// </summary>
    IDbTransaction Transaccion => unidadDeTrabajo.Transaccion;
    /// <summary>
    /// All three dependencies go to the base class; the unidadDeTrabajo, idioma and usuario members
    /// used below come from there.
    /// </summary>
    public RepositorioDeOfertasVenta(IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma, UsuarioDePeticion p_usuario):base(p_unidadDeTrabajo, p_idioma, p_usuario){}
    
    /// <summary>
    /// Offer revisions are listed in one paged call. Besides the culture name, the procedure also
    /// gets the requesting user's agent code, client code and user name. Each row becomes a
    /// Revision, and the same page and size go to DameListadoPaginado. Every column read with
    /// !.Value throws InvalidOperationException if the database returns null for it, so the whole
    /// listing fails on one such row.
    /// </summary>
    public ListadoPaginado<Revision> DameListaOfertas(string p_empgrupo_cod, string p_emp_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos) {
        // This method builds its options with OpcionesCarga; the chapter, line, address, discount
        // and surcharge lists use OpcionesListado instead.
        string l_opciones = LlamadasDalrazo.OpcionesCarga(p_filtros, p_orden, p_pagina, p_elementos);        
        // The literal "V" is passed as the fourth argument of every Cs_b2x_pkg call in this class.
        return Bd.Cs_b2x_pkg.DAME_LISTA_OFERTA(
                Transaccion,
                p_empgrupo_cod,
                p_emp_cod,
                "V",
                usuario.Gvagente_cod,
                usuario.Ggclipr_cod,
                idioma.CultureInfo.Name,
                usuario.Usrnom_cod,
                l_opciones).Select(p=>new Revision(
                    p.GGOFETIP_COD, 
                    p.GGOFETIP_DES,

                    p.N_OFE!.Value,
                    p.N_REVISION!.Value,
                    p.GGCLIPR_COD!.Value,
                    p.GGCLIPR_NOM, 
                    p.GVAGENTE_COD, 
                    p.GVAGENTE_DES,
                    p.F_OFE!.Value,
                    p.GGESTADO_COD, 
                    p.GGESTADO_DES, 
                    p.RSOCIAL_COD, 
                    p.RSOCIAL_NOM, 
                    p.MONEDAS_COD, 
                    p.MONEDAS_DES,
                    p.IMPORTE_LINEAS!.Value,
                    p.IMPORTE_DTO!.Value,
                    p.IMPORTE_TOTAL!.Value,  
                    p.HIST_SN, 
                    p.SU_REF_OFE,
                    p.CLASIFCLI1,
                    p.CLASIFCLI2,
                    p.CLASIFCLI3,
                    p.COMENTARIO,
                    p.IMPORTE_REC!.Value,
                    p.IMPORTE_IMPUESTO!.Value,
                    p.MONEDAS_ISO,
                    p.PORTPAG
   
                )).DameListadoPaginado(p_pagina, p_elementos);
    }
    /// <summary>
    /// One revision is fetched through the general listing by building a filter on its three key
    /// fields. Example: type T, offer 5, revision 2 gives
    /// "(ggofetip_cod:'T',n_ofe:'5',n_revision:'2')". The type code goes through Condicion.Escapa
    /// because it is free text; the two integers are inserted as they are.
    /// </summary>
    public Revision? DameFichaOferta(
        string p_empgrupo_cod,        
        string p_emp_cod, 
        string p_ggofetip_cod, 
        int p_n_ofe,
        int p_n_revision
    ) {
        var l_filtros = Condicion.Crea($"(ggofetip_cod:'{Condicion.Escapa(p_ggofetip_cod)}',n_ofe:'{p_n_ofe}',n_revision:'{p_n_revision}')");
        // Page 1 with one element, and SingleOrDefault turns an empty result into null. The
        // create, copy and verify methods below rely on this null when a revision is missing.
        return DameListaOfertas(p_empgrupo_cod, p_emp_cod, l_filtros, default, 1, 1).Elementos.SingleOrDefault();
    }
    /// <summary>
    /// Only /ggestado_cod, /su_ref_ofe, /comentario and /portpag are read from the patch; other
    /// paths in p_valores are not passed on by this method.
    /// </summary>
    public void ActualizaOferta(
        string p_empgrupo_cod,        
        string p_emp_cod, 
        string p_ggofetip_cod, 
        int p_n_ofe,
        int p_n_revision,
        JsonPatchOperacion[] p_valores
    ) {
        // Extrae gives a boolean and two values for a path. The boolean goes to the procedure as
        // "S" or "N" next to the new and previous values. This lets a field that was not in the
        // patch be told apart from one that was set to null.
        var (l_ggestado_cod_establecido, l_ggestado_cod_anterior, l_ggestado_cod_nuevo) = JsonPatch.Extrae<string>(p_valores, "/ggestado_cod");
        var (l_su_ref_ofe_establecido, l_su_ref_ofe_anterior, l_su_ref_ofe_nuevo) = JsonPatch.Extrae<string>(p_valores, "/su_ref_ofe");
        var (l_comentario_establecido, l_comentario_anterior, l_comentario_nuevo) = JsonPatch.Extrae<string>(p_valores, "/comentario");
        var (l_portpag_establecido, l_portpag_anterior, l_portpag_nuevo)=JsonPatch.Extrae<string>(p_valores, "/portpag");
        // For each field the arguments follow the same order: new value, previous value, flag.
        // Keep this order when adding a field.
        Bd.Cs_b2x_pkg.MODIFICA_OFECAB(
            Transaccion,
            p_empgrupo_cod,
            p_emp_cod,
            "V",
            p_ggofetip_cod,
            p_n_ofe,
            p_n_revision,
            idioma.CultureInfo.Name,
            l_ggestado_cod_nuevo,
            l_ggestado_cod_anterior,
            l_ggestado_cod_establecido ? "S" : "N",
            l_su_ref_ofe_nuevo,
            l_su_ref_ofe_anterior,
            l_su_ref_ofe_establecido ? "S" : "N",
            l_comentario_nuevo,
            l_comentario_anterior,
            l_comentario_establecido ? "S" : "N",
            l_portpag_nuevo,
            l_portpag_anterior,
            l_portpag_establecido ? "S" : "N"

        );   
    }
    /// <summary>
    /// Chapters of one revision are returned as a materialized array rather than a paged list.
    /// Because ToArray runs here, the rows are read while the current transaction is still active.
    /// A null CAPITULO or IMPORTE in any row throws.
    /// </summary>
    public IEnumerable<CapituloDeOferta> DameListaCapitulos(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos){
        string l_opciones = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);
        return Bd.Cs_b2x_pkg.DAME_CAPITULOS(
                Transaccion,
                p_empgrupo_cod,
                p_emp_cod,
                "V",
                p_ggofetip_cod,
                p_n_ofe,
                p_n_revision, 
                idioma.CultureInfo.Name,
                l_opciones).Select(p=>new CapituloDeOferta(p.CAPITULO!.Value, p.DESCRIP, p.IMPORTE!.Value)).ToArray();
    }
    /// <summary>
    /// Only the /descrip path of the patch is used; the chapter number itself cannot be changed
    /// through this method.
    /// </summary>
    public void ActualizaCapitulo(
        string p_empgrupo_cod,
        string p_emp_cod, 
        string p_ggofetip_cod,
        int p_n_ofe,
        int p_n_revision,
        int p_capitulo,
        JsonPatchOperacion[] p_valores
    ) {
        // The flag turns into "S" only when the patch carries /descrip. A patch without it still
        // calls the procedure, with "N".
        var (l_descrip_establecido, l_descrip_anterior, l_descrip_nuevo) = JsonPatch.Extrae<string>(p_valores, "/descrip");
        Bd.Cs_b2x_pkg.MODIFICA_CAPITULO(
            Transaccion,
            p_empgrupo_cod,
            p_emp_cod,                   
            "V",
            p_ggofetip_cod,         
            p_n_ofe,
            p_n_revision,         
            p_capitulo,
            idioma.CultureInfo.Name,           
            l_descrip_nuevo,          
            l_descrip_anterior,         
            l_descrip_establecido ? "S" : "N"            
        );
    }
    /// <summary>
    /// The filter holds only the chapter number, because offer, type and revision are already fixed
    /// by the DameListaCapitulos arguments. Null ordering, page 1 of size 1, then SingleOrDefault,
    /// so a missing chapter gives null.
    /// </summary>
    public CapituloDeOferta? DameFichaCapitulo(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo){
        var l_filtros = Condicion.Crea($"(capitulo:'{p_capitulo}')");
        return this.DameListaCapitulos(p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_n_revision, l_filtros, null, 1, 1).SingleOrDefault();
    }
    /// <summary>
    /// The chapter is deleted by a single procedure call; nothing here reads or removes its lines
    /// first.
    /// </summary>
    public void BorraCapitulo(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo){
          Bd.Cs_b2x_pkg.BORRA_CAPITULO(
            Transaccion,
            p_empgrupo_cod,
            p_emp_cod,
            "V",                    
            p_ggofetip_cod,         
            p_n_ofe,
            p_n_revision,         
            p_capitulo,
            idioma.CultureInfo.Name
            );
    }
    /// <summary>
    /// The new chapter number is chosen by the procedure and returned through its out parameter.
    /// CreaOferta uses it as the chapter for the lines it adds next.
    /// </summary>
    public int CreaCapitulo(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision,  string p_descrip){
        Bd.Cs_b2x_pkg.CREA_CAPITULO(
            Transaccion,
            p_empgrupo_cod,
            p_emp_cod, 
            "V",
            p_ggofetip_cod, 
            p_n_ofe,
            p_n_revision,         
            p_descrip,
            idioma.CultureInfo.Name, 
            out var l_capitulo);
        // If the procedure leaves the out value null, .Value throws instead of returning a number.
        return l_capitulo!.Value;    
        
    }
    /// <summary>
    /// Eight line fields can be patched. Text fields are extracted as string, quantity, price and
    /// discount as decimal?, and the delivery date as DateTime?.
    /// </summary>
    public void ActualizaLinea(
        string p_empgrupo_cod, 
        string p_emp_cod,  
        string p_ggofetip_cod,
        int p_n_ofe,
        int p_n_revision,
        int p_capitulo,
        int p_n_lin, 
        JsonPatchOperacion[] p_valores
    ) {
        // Each Extrae call reads one path. A path missing from the patch gives a false flag, which
        // turns into "N" below.
        var (l_motivo_establecido, l_motivo_anterior, l_motivo_nuevo) = JsonPatch.Extrae<string>(p_valores, "/motivo");
        var (l_gaart_cod_establecido, l_gaart_cod_anterior, l_gaart_cod_nuevo) = JsonPatch.Extrae<string>(p_valores, "/gaart_cod");
        var (l_descrip_establecido, l_descrip_anterior, l_descrip_nuevo) = JsonPatch.Extrae<string>(p_valores, "/descrip");
        var (l_gaalmnom_cod_establecido, l_gaalmnom_cod_anterior, l_gaalmnom_cod_nuevo) = JsonPatch.Extrae<string>(p_valores, "/gaalmnom_cod");
        var (l_c_uni1_establecido, l_c_uni1_anterior, l_c_uni1_nuevo) = JsonPatch.Extrae<decimal?>(p_valores, "/c_uni1");
        var (l_pr_precio_establecido, l_pr_precio_anterior, l_pr_precio_nuevo) = JsonPatch.Extrae<decimal?>(p_valores, "/pr_precio");
        var (l_pj_dtomed_establecido, l_pj_dtomed_anterior, l_pj_dtomed_nuevo) = JsonPatch.Extrae<decimal?>(p_valores, "/pj_dtomed");
        var (l_f_entrprev_establecido, l_f_entrprev_anterior, l_f_entrprev_nuevo) = JsonPatch.Extrae<DateTime?>(p_valores, "/f_entrprev");
        // MODIFICA_GGOFELIN takes the chapter before the revision, and it takes the delivery date
        // before the discount. This differs from the order of the extractions above, so match the
        // procedure's order when editing.
        Bd.Cs_b2x_pkg.MODIFICA_GGOFELIN(
            Transaccion,
            p_empgrupo_cod,
            p_emp_cod,                   
            "V",
            p_ggofetip_cod,         
            p_n_ofe,
            p_capitulo,
            p_n_revision,               
            p_n_lin,
            idioma.CultureInfo.Name,           
            l_motivo_nuevo,          
            l_motivo_anterior,         
            l_motivo_establecido ? "S" : "N",
            l_gaart_cod_nuevo,
            l_gaart_cod_anterior,         
            l_gaart_cod_establecido ? "S" : "N",
            l_descrip_nuevo,
            l_descrip_anterior,         
            l_descrip_establecido ? "S" : "N",
            l_gaalmnom_cod_nuevo,
            l_gaalmnom_cod_anterior,         
            l_gaalmnom_cod_establecido ? "S" : "N",
            l_c_uni1_nuevo,
            l_c_uni1_anterior,         
            l_c_uni1_establecido ? "S" : "N",
            l_pr_precio_nuevo,
            l_pr_precio_anterior,         
            l_pr_precio_establecido ? "S" : "N",
            l_f_entrprev_nuevo,
            l_f_entrprev_anterior,         
            l_f_entrprev_establecido ? "S" : "N",
            l_pj_dtomed_nuevo,
            l_pj_dtomed_anterior,              
            l_pj_dtomed_establecido ? "S" : "N"
            
            );
    }
    /// <summary>
    /// The filter holds only the line number; the chapter and the rest of the key come from the
    /// DameListaLineas arguments. A missing line gives null.
    /// </summary>
    public LineaDeCapitulo? DameFichaLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo, int p_n_lin){
        var l_filtros = Condicion.Crea($"(n_lin:'{p_n_lin}')");
        return this.DameListaLineas(p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_n_revision, p_capitulo, l_filtros, null, 1, 1).SingleOrDefault();
    }
    /// <summary>
    /// Lines of one chapter become LineaDeCapitulo objects in one materialized array.
    /// </summary>
    public IEnumerable<LineaDeCapitulo> DameListaLineas(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos){
        string l_opciones = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);
        // Each LineaDeCapitulo takes its chapter number from p_capitulo, not from the row. Columns
        // read with !.Value (N_LIN, C_UNI1, PR_PRECIO, PJ_DTOMED, IMPORTE, F_ENTRPREV) throw if
        // null; the other columns pass through as they are.
        return Bd.Cs_b2x_pkg.DAME_LIN_CAPITULOS(
            Transaccion,
            p_empgrupo_cod,
            p_emp_cod,                   
            "V",
            p_ggofetip_cod,         
            p_n_ofe,
            p_n_revision,         
            p_capitulo,
            idioma.CultureInfo.Name,
            l_opciones)
            .Select(p=>new LineaDeCapitulo(p_capitulo, p.N_LIN!.Value, p.GAART_COD,p.GAART_DES,p.DESCRIP,p.GAALMNOM_COD,p.GAALMNOM_DES,p.C_UNI1!.Value,p.C_SERV1, p.GAUNITIP_UNI1, 
                    p.GAUNITIP_UNI1_DES, p.PR_PRECIO!.Value, p.PJ_DTOMED!.Value, p.IMPORTE!.Value, p.F_ENTRPREV!.Value, p.OBSER, 
                    p.HIST_SN, p.DISPONIBILIDAD, p.F_DISPONIBLE, p.MONEDAS_COD, p.MONEDAS_DES, p.MONEDAS_ISO))
            .ToArray();
    }
    /// <summary>
    /// One line is deleted by its full key; here the revision comes before the chapter and line
    /// number.
    /// </summary>
    public void BorraLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo, int p_n_lin){
        Bd.Cs_b2x_pkg.BORRA_GGOFELIN(
                    Transaccion,
                    p_empgrupo_cod,
                    p_emp_cod,                   
                    "V",
                    p_ggofetip_cod,         
                    p_n_ofe,
                    p_n_revision,         
                    p_capitulo, 
                    p_n_lin,
                    idioma.CultureInfo.Name
            
            );
    }
    /// <summary>
    /// An address is chosen by its type string, escaped before it goes into the filter. Null means
    /// the revision has no address of that type; VerifExisteDir depends on this.
    /// </summary>
    public DireccionDeOferta? DameFichaDeDireccion(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, string p_tipo){
        var l_filtros=Condicion.Crea($"(tipo:'{Condicion.Escapa(p_tipo)}')");
        return DameListaDeDirecciones(p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_n_revision, l_filtros, null, 1, 1).SingleOrDefault();
    }
    /// <summary>
    /// Addresses are read with the document kind "OFE". EMAIL is converted to Email with an
    /// explicit cast, and the rows are materialized as an array.
    /// </summary>
    public IEnumerable<DireccionDeOferta> DameListaDeDirecciones(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elemento){
        string l_opciones = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elemento);
        return Bd.Cs_b2x_pkg.DAME_LISTA_DIRDOCUM(
            Transaccion,
            p_empgrupo_cod,
            p_emp_cod,                   
            "V",
            "OFE",
            p_ggofetip_cod,
            p_n_ofe,
            p_n_revision, 
            idioma.CultureInfo.Name,
            l_opciones
            )
            .Select(p=>new DireccionDeOferta(p.TIPO, p.RSOCDIR_COD, p.RSOCDIR_NOM, p.DIR, p.COD_POSTAL, p.POBLAC_COD, p.POBLAC_NOM, p.PROVI_COD, 
                    p.PROVI_NOM, p.PAISES_COD, p.PAISES_NOM, p.TELEFONO, (Email)p.EMAIL, p.TELEFAX))
            .ToArray();
    }
    /// <summary>
    /// An address of the given type is created for the offer. The enum is turned into its string
    /// form with ValorEnum, and Email is cast back to string? for the procedure.
    /// </summary>
    public string CreaDireccion(
        string p_empgrupo_cod, 
        string p_emp_cod, 
        string p_ggofetip_cod, 
        int p_n_ofe, 
        int p_n_revision, 
        IDireccionesOfertaVentaCrea.Tipo p_tipo, 
        string? p_rsocdir_nom, 
        string? p_dir, 
        string? p_cod_postal, 
        string? p_poblac_cod, 
        string? p_poblac_nom, 
        string? p_provi_cod, 
        string? p_paises_cod, 
        string? p_telefono, 
        Email? p_email, 
        string? p_telefax
    ){
       // The procedure reports the type it actually stored through an out parameter, and that
       // value is what the method returns.
       Bd.Cs_b2x_pkg.CREA_ASOC_DIRDOC(
        Transaccion,
        p_empgrupo_cod,
        p_emp_cod,
        "V",
        "OFE",
        p_ggofetip_cod,
        p_n_ofe,
        p_tipo.ValorEnum(),
        p_dir, 
        p_poblac_cod,  
        p_poblac_nom,  
        p_cod_postal,  
        p_provi_cod,  
        p_paises_cod,  
        p_telefono,  
        (string?)p_email,  
        p_telefax,
        idioma.CultureInfo.Name,
        p_rsocdir_nom,
        out string? l_tipo        
        );
        // The null-forgiving ! does not check anything; if the procedure returns null, the caller
        // gets null.
        return l_tipo!;
    }
    /// <summary>
    /// The ten address fields follow the same new, previous and "S"/"N" pattern as the other
    /// updates. The address is identified by its type string p_tipo.
    /// </summary>
    public void ActualizaDireccion(
        string p_empgrupo_cod, 
        string p_emp_cod, 
        string p_ggofetip_cod,
        int p_n_ofe,
        int p_n_revision,
        string p_tipo,
        JsonPatchOperacion[] p_valores){
            // All ten paths are read as string, /email included, so the patch value reaches the
            // procedure without going through Email.
            var (l_rsocdir_cod_establecido, l_rsocdir_cod_anterior, l_rsocdir_cod_nuevo) =JsonPatch.Extrae<string>(p_valores, "/rsocdir_cod");
            var (l_dir_establecido, l_dir_anterior, l_dir_nuevo) =JsonPatch.Extrae<string>(p_valores, "/dir");
            var (l_cod_postal_establecido, l_cod_postal_anterior, l_cod_postal_nuevo) =JsonPatch.Extrae<string>(p_valores, "/cod_postal");
            var (l_poblac_cod_establecido, l_poblac_cod_anterior, l_poblac_cod_nuevo) =JsonPatch.Extrae<string>(p_valores, "/poblac_cod");
            var (l_poblac_nom_establecido, l_poblac_nom_anterior, l_poblac_nom_nuevo) =JsonPatch.Extrae<string>(p_valores, "/poblac_nom");
            var (l_provi_cod_establecido, l_provi_cod_anterior, l_provi_cod_nuevo) =JsonPatch.Extrae<string>(p_valores, "/provi_cod");
            var (l_paises_cod_establecido, l_paises_cod_anterior, l_paises_cod_nuevo) =JsonPatch.Extrae<string>(p_valores, "/paises_cod");
            var (l_telefono_establecido, l_telefono_anterior, l_telefono_nuevo) =JsonPatch.Extrae<string>(p_valores, "/telefono");
            var (l_email_establecido, l_email_anterior, l_email_nuevo) =JsonPatch.Extrae<string>(p_valores, "/email");
            var (l_telefax_establecido, l_telefax_anterior, l_telefax_nuevo) =JsonPatch.Extrae<string>(p_valores, "/telefax");
            Bd.Cs_b2x_pkg.MODIFICA_DIROFE(
            Transaccion,
            p_empgrupo_cod,
            p_emp_cod,               
            "V",
            p_ggofetip_cod,
            p_n_ofe,
            p_n_revision,
            p_tipo,
            idioma.CultureInfo.Name,
            l_rsocdir_cod_nuevo,
            l_rsocdir_cod_anterior,
            l_rsocdir_cod_establecido ? "S" : "N",
            l_dir_nuevo,
            l_dir_anterior,
            l_dir_establecido ? "S" : "N",
            l_cod_postal_nuevo,
            l_cod_postal_anterior,
            l_cod_postal_establecido ? "S" : "N",
            l_poblac_cod_nuevo,
            l_poblac_cod_anterior,
            l_poblac_cod_establecido ? "S" : "N",
            l_poblac_nom_nuevo,
            l_poblac_nom_anterior,
            l_poblac_nom_establecido ? "S" : "N",
            l_provi_cod_nuevo,
            l_provi_cod_anterior,
            l_provi_cod_establecido ? "S" : "N",
            l_paises_cod_nuevo,
            l_paises_cod_anterior,
            l_paises_cod_establecido ? "S" : "N",
            l_telefono_nuevo,
            l_telefono_anterior,
            l_telefono_establecido ? "S" : "N",
            l_email_nuevo,
            l_email_anterior,
            l_email_establecido ? "S" : "N",
            l_telefax_nuevo,
            l_telefax_anterior,
            l_telefax_establecido ? "S" : "N"
            );


    }
    /// <summary>
    /// Discount lines for the document kind "OFE" are mapped to DtoRec in the same way as
    /// DameListaDeRecargos; only the procedure differs. BASE, PJ_DTO and IMPORTE must not be null.
    /// </summary>
    public IEnumerable<DtoRec> DameListaDeDescuentos(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos){
        string l_opciones = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);
        return Bd.Cs_b2x_pkg.DAME_DTOS_PIE(
            Transaccion,
            p_empgrupo_cod, 
            p_emp_cod, 
            "V", 
            "OFE", 
            p_ggofetip_cod, 
            p_n_ofe, 
            p_n_revision, 
            idioma.CultureInfo.Name,
            l_opciones
            )
            .Select(p=>new DtoRec(p.GGDTOTIP_COD, p.GGDTOTIP_DES, p.BASE!.Value, p.PJ_DTO!.Value, p.IMPORTE!.Value, 
                p.MONEDAS_COD, p.MONEDAS_DES, p.MONEDAS_ISO))
            .ToArray();
        
    }

    /// <summary>
    /// A line is added to an existing chapter of an existing revision. Quantity is required as a
    /// non-nullable decimal; article, description, warehouse, price, discount, date and reason can
    /// all be null.
    /// </summary>
    public int CreaLinea(
        string p_empgrupo_cod, 
        string p_emp_cod,  
        string p_ggofetip_cod,
        int p_n_ofe,
        int p_n_revision,
        int p_capitulo,
        string? p_gaart_cod, 
        string? p_descrip,
        string? p_gaalmnom_cod,
        decimal p_c_uni1,
        decimal? p_pr_precio,
        decimal? p_pj_dtomed,
        DateTime? p_f_entrprev, 
        string?p_motivo
    ) {
        // Like MODIFICA_GGOFELIN, CREA_GGOFELIN takes the chapter before the revision. The new
        // line number comes back through l_n_lin.
        Bd.Cs_b2x_pkg.CREA_GGOFELIN(
            Transaccion,
            p_empgrupo_cod,
            p_emp_cod,                   
            "V",
            p_ggofetip_cod,         
            p_n_ofe,
            p_capitulo,
            p_n_revision,    
            idioma.CultureInfo.Name,           
            p_gaart_cod,          
            p_descrip,         
            p_gaalmnom_cod,
            p_c_uni1,
            p_pr_precio,         
            p_pj_dtomed,
            p_f_entrprev,
            p_motivo,
            out var l_n_lin
            );
        // Throws if the procedure does not return a line number.
        return l_n_lin!.Value;
    }
    /// <summary>
    /// Line values for a line that does not exist yet are worked out by calling CREMOD_GGOFELIN
    /// with a null line number. p_campo names the field being validated. The method returns
    /// whatever description, quantity, price, date, remarks and amount the procedure hands back.
    /// </summary>
    public LineaDeValidacion DameLineaValidacion(string p_empgrupo_cod, 
        string p_emp_cod,
        string p_ggofetip_cod, 
        int p_n_ofe, 
        int p_n_revision, 
        int p_capitulo, 
        IValidacionesCreaLineaCapituloOfertaVenta.Campo p_campo, 
        string? p_gaart_cod, 
        string? p_descrip, 
        DateTime? p_f_entrprev,
        decimal p_c_uni1, 
        decimal p_pr_precio
        ){ 
        // The enum's string value is sent in upper case. Example: a value whose ValorEnum is
        // "pr_precio" reaches the procedure as "PR_PRECIO".
        Bd.Cs_b2x_pkg.CREMOD_GGOFELIN(
            Transaccion,
            p_empgrupo_cod,
            p_emp_cod,
            "V",
            p_ggofetip_cod,
            p_n_ofe,
            p_n_revision,
            p_capitulo,
            null,
            idioma.CultureInfo.Name,
            p_gaart_cod,
            p_f_entrprev,
            p_c_uni1,
            p_pr_precio,
            p_campo.ValorEnum().ToUpper(),
            out string? l_gaart_des,
            out string? l_descrip,
            out DateTime? l_f_entrprev,
            out decimal? l_c_uni1,
            out decimal? l_pr_precio,
            out string? l_obser,
            out decimal? l_importe
            );    
        // The result holds the caller's chapter and a null line number; every other value comes
        // from the procedure's out parameters, so any of them may be null.
        return new LineaDeValidacion(p_capitulo,null, l_gaart_des, l_descrip, l_c_uni1, l_pr_precio, l_f_entrprev, l_obser, l_importe);  
    }

    /// <summary>
    /// This is the update counterpart of DameLineaValidacion and uses the same procedure. Here the
    /// chapter and line number are passed (both nullable), and quantity and price can be null.
    /// </summary>
    public LineaDeValidacion ActualizaLineaValidacion(string p_empgrupo_cod, 
        string p_emp_cod,
        string p_ggofetip_cod, 
        int p_n_ofe, 
        int p_n_revision, 
        int? p_capitulo, 
        int? p_n_lin, 
        IValidacionesActualizaLineaCapituloOfertaVenta.Campo p_campo,
        string? p_gaart_cod, 
        string? p_descrip, 
        DateTime? p_f_entrprev,
        decimal? p_c_uni1, 
        decimal? p_pr_precio){ 

        Bd.Cs_b2x_pkg.CREMOD_GGOFELIN(
            Transaccion,
            p_empgrupo_cod,
            p_emp_cod,
            "V",
            p_ggofetip_cod,
            p_n_ofe,
            p_n_revision,
            p_capitulo,
            p_n_lin,
            idioma.CultureInfo.Name,
            p_gaart_cod,
            p_f_entrprev,
            p_c_uni1,
            p_pr_precio,
            p_campo.ValorEnum().ToUpper(),
            out string? l_gaart_des,
            out string? l_descrip,
            out DateTime? l_f_entrprev,
            out decimal? l_c_uni1,
            out decimal? l_pr_precio,
            out string? l_obser,
            out decimal? l_importe 
            );    
        // Chapter and line number come from the caller; every other value comes from the
        // procedure.
        return new LineaDeValidacion(p_capitulo, p_n_lin, l_gaart_des, l_descrip, l_c_uni1, l_pr_precio, l_f_entrprev, l_obser, l_importe);  

        
    }

    /// <summary>
    /// The offer-level check returns a numeric code, which is combined with p_permite to pick a
    /// result. Codes 0, 1 and 2 map to one result each whatever p_permite is. Code 3 is ACEPTABLE
    /// only with Permite.SOLO_SER_LIDER and BLOQUEADO otherwise. Unlike the calls in Cs_b2x_pkg,
    /// this procedure gets the user's client code and name but no culture.
    /// </summary>
    public VerificacionOferta VerificaOferta(
        string p_empgrupo_cod, 
        string p_emp_cod, 
        string p_ggofetip_cod,
        int p_n_ofe,
        Permite p_permite
    ) {
        Bd.Cs_b2x_verif_pkg.VERIF_CAB_DOCUM(
            Transaccion,
            p_empgrupo_cod, 
            p_emp_cod,
            "V",
            p_ggofetip_cod,
            p_n_ofe,
            "OFE",
            usuario.Ggclipr_cod,
            usuario.Usrnom_cod!,
            out decimal? l_verificacion
            );
        // l_verificacion is a decimal?, so the integer patterns are compared as decimals, and a
        // null result matches no case. Example: (3, SOLO_SER_LIDER) gives ACEPTABLE, (3, any other
        // value) gives BLOQUEADO, and null or 4 throws NotSupportedException.
        return (l_verificacion, p_permite) switch {
            (0, _)=> VerificacionOferta.ACEPTABLE, 
            (1,_)=>VerificacionOferta.BLOQUEADO,
            (2,_)=>VerificacionOferta.REQUIERE_SER_LIDER,
            (3, Permite.SOLO_SER_LIDER)=> VerificacionOferta.ACEPTABLE,
            (3,_)=>VerificacionOferta.BLOQUEADO,
            _=>throw new NotSupportedException()
        };
        

    }
    /// <summary>
    /// The checks run in order: the offer first, then whether this revision has been superseded,
    /// then the revision procedure. The first result that is not ACEPTABLE is returned.
    /// </summary>
    public VerificacionOferta VerificaUltimaRevision(string p_empgrupo_cod, 
        string p_emp_cod, 
        string p_ggofetip_cod, 
        int p_n_ofe, 
        int p_n_revision, 
        Permite p_permite
    ) {
         var l_respuesta = VerificaOferta(p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_permite);
         if (l_respuesta != VerificacionOferta.ACEPTABLE) {
            return l_respuesta;
         }
         // A revision that a later one superseded (HIST_SN "S") is not the last: blocked whatever
         // p_permite says.
         if (DameFichaOferta(p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_n_revision)?.Hist_sn == "S") {
            return VerificacionOferta.BLOQUEADO;
         }
        // The revision procedure runs only if the offer passed and the revision is not marked
        // historical. A revision that DameFichaOferta cannot find reaches this point too, because
        // the ?. check gives null, not "S".
        Bd.Cs_b2x_verif_pkg.VERIF_REVISION_DOCUM(
            Transaccion,
            p_empgrupo_cod, 
            p_emp_cod,
            "V",
            p_ggofetip_cod,
            p_n_ofe,
            p_n_revision,
            "OFE",
            usuario.Ggclipr_cod,
            usuario.Usrnom_cod!,
            out decimal? l_verificacion
            );
        // The code is mapped the same way as in VerificaOferta.
        return (l_verificacion, p_permite) switch {
            (0, _)=> VerificacionOferta.ACEPTABLE, 
            (1,_)=>VerificacionOferta.BLOQUEADO,
            (2,_)=>VerificacionOferta.REQUIERE_SER_LIDER,
            (3, Permite.SOLO_SER_LIDER)=> VerificacionOferta.ACEPTABLE,
            (3,_)=>VerificacionOferta.BLOQUEADO,
            _=>throw new NotSupportedException()
            };
    }
    /// <summary>
    /// The offer revision is accepted, and the resulting order is returned as its type and number.
    /// Both come from out parameters, and a null order number throws.
    /// </summary>
    public Pedido ConfirmaOferta(
        string p_empgrupo_cod, 
        string p_emp_cod, 
        string p_ggofetip_cod, 
        int p_n_ofe,
        int p_n_revision, 
        string? p_rsocdir_cod, 
        string? p_comentario
        ){ 
            // p_rsocdir_cod and p_comentario go to the procedure as they are, null included.
            Bd.Cs_b2x_pkg.ACEPTA_OFERTA(
            Transaccion, 
            p_empgrupo_cod,
            p_emp_cod, 
            "V",
            p_ggofetip_cod, 
            p_n_ofe, 
            p_n_revision, 
            idioma.CultureInfo.Name, 
            p_rsocdir_cod, 
            p_comentario, 
            out string? l_ggpedven_tip,
            out int? l_n_pedido
        );
        return new Pedido(l_ggpedven_tip!, l_n_pedido!.Value);
    }
    /// <summary>
    /// An offer revision is rejected with an optional reason code and comment.
    /// </summary>
    public void RechazaOferta(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe,
        int p_n_revision, string? p_motivo_cod, string? p_comentario){

        // The ! on the reason and comment only silences nullable warnings; a null value still
        // reaches the procedure as null.
        Bd.Cs_b2x_pkg.RECHAZA_OFERTA(
            Transaccion,
            p_empgrupo_cod,
            p_emp_cod, 
            "V",
            p_ggofetip_cod, 
            p_n_ofe,
            p_n_revision,
            p_motivo_cod!,
            p_comentario!,
            idioma.CultureInfo.Name
        );
    }
    /// <summary>
    /// The revision is copied into a new offer for the given client and date. The new offer is then
    /// read back as its revision 1.
    /// </summary>
    public Revision CopiaOferta(
        string p_empgrupo_cod, 
        string p_emp_cod, 
        string p_ggofetip_cod, 
        int p_n_ofe, 
        int p_n_revision, 
        int p_ggclipr_cod, 
        DateTime p_f_ofe, 
        IRevisionesOfertaVentaCopia.RecalculaPreciosYDescuentos p_recalcula
    ){
        // The enum is turned into the procedure's keyword: RECALCULA becomes "RECALCULA" and
        // MANTIENE becomes "FIJA". Any other value throws before the database is called.
        var l_recalcula = p_recalcula switch {
            IRevisionesOfertaVentaCopia.RecalculaPreciosYDescuentos.RECALCULA=>"RECALCULA",
            IRevisionesOfertaVentaCopia.RecalculaPreciosYDescuentos.MANTIENE=>"FIJA",
            _=> throw new NotSupportedException()
        };
        Bd.Cs_b2x_pkg.COPIA_OFERTA(
            Transaccion,
            p_empgrupo_cod,
            p_emp_cod, 
            "V",
            p_ggofetip_cod, 
            p_n_ofe, 
            p_n_revision, 
            p_ggclipr_cod,
            p_f_ofe, 
            l_recalcula, 
            idioma.CultureInfo.Name,
            out string? l_ggofetip_cod_nuevo, 
            out int? l_n_ofe_nueva
        );
        // The ! does not check anything; if the copy cannot be found as revision 1, the caller
        // gets null.
        return DameFichaOferta(p_empgrupo_cod, p_emp_cod, l_ggofetip_cod_nuevo!, l_n_ofe_nueva!.Value, 1)!;
    }
    /// <summary>
    /// A new revision of the offer is created with the given date, and the method returns it as
    /// read through DameFichaOferta using the revision number from the procedure.
    /// </summary>
    public Revision CreaRevision(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe,
        DateTime p_f_revision, Permite p_permite){
            Bd.Cs_b2x_pkg.CREA_REVISION(
                Transaccion,
                p_empgrupo_cod,
                p_emp_cod,
                "V", 
                p_ggofetip_cod, 
                p_n_ofe, 
                p_f_revision,
                idioma.CultureInfo.Name, 
                out var l_n_revision_nueva);
            return DameFichaOferta(p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, l_n_revision_nueva!.Value)!;
        }

    /// <summary>
    /// Same sequence as VerificaUltimaRevision except that the historical-revision check is left
    /// out, so a superseded revision can still pass here.
    /// </summary>
    public VerificacionOferta VerificaRevision(
        string p_empgrupo_cod, 
        string p_emp_cod, 
        string p_ggofetip_cod,
        int p_n_ofe, 
        int p_n_revision, 
        Permite p_permite
    ){            
        var l_respuesta = VerificaOferta(p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_permite);
        if (l_respuesta != VerificacionOferta.ACEPTABLE) {
        return l_respuesta;
        }
        // The procedure runs only after VerificaOferta returned ACEPTABLE.
        Bd.Cs_b2x_verif_pkg.VERIF_REVISION_DOCUM(
        Transaccion,
        p_empgrupo_cod, 
        p_emp_cod,
        "V",
        p_ggofetip_cod,
        p_n_ofe,
        p_n_revision,
        "OFE",
        usuario.Ggclipr_cod,
        usuario.Usrnom_cod!,
        out decimal? l_verificacion
        );
        // The code is mapped the same way as in VerificaOferta.
        return (l_verificacion, p_permite) switch {
        (0, _)=> VerificacionOferta.ACEPTABLE, 
        (1,_)=>VerificacionOferta.BLOQUEADO,
        (2,_)=>VerificacionOferta.REQUIERE_SER_LIDER,
        (3, Permite.SOLO_SER_LIDER)=> VerificacionOferta.ACEPTABLE,
        (3,_)=>VerificacionOferta.BLOQUEADO,
        _=>throw new NotSupportedException()
        };
    }
    /// <summary>
    /// The revision check is passed in as a delegate. Both VerificaRevision and
    /// VerificaUltimaRevision match its signature, so the caller decides whether superseded
    /// revisions are allowed. The chapter procedure runs only if that check returns ACEPTABLE.
    /// </summary>
    public VerificacionOferta VerificaCapitulo(string p_empgrupo_cod, 
        string p_emp_cod, 
        string p_ggofetip_cod,
        int p_n_ofe, 
        int p_n_revision,
        int p_capitulo, 
        Permite p_permite,
        Func<string, string, string,int, int, Permite, IRepositorioDeOfertasVenta.VerificacionOferta> p_verificaRevision
    ){   
        var l_respuesta = p_verificaRevision(p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_n_revision, p_permite);
        if (l_respuesta != VerificacionOferta.ACEPTABLE) {
            return l_respuesta;
        }
        // The document kind is "OFE" and the user's client code and name go along, as in the other
        // verification procedures.
        Bd.Cs_b2x_verif_pkg.VERIF_CAPITULO_DOCUM(
            Transaccion,
            p_empgrupo_cod, 
            p_emp_cod,
            "V",
            p_ggofetip_cod,
            p_n_ofe,   
            p_n_revision,         
            p_capitulo,
            "OFE",
            usuario.Ggclipr_cod,
            usuario.Usrnom_cod!,
            out decimal? l_verificacion
            );
        // The code is mapped the same way as in VerificaOferta.
        return (l_verificacion, p_permite) switch {
            (0, _)=> VerificacionOferta.ACEPTABLE, 
            (1,_)=>VerificacionOferta.BLOQUEADO,
            (2,_)=>VerificacionOferta.REQUIERE_SER_LIDER,
            (3, Permite.SOLO_SER_LIDER)=> VerificacionOferta.ACEPTABLE,
            (3,_)=>VerificacionOferta.BLOQUEADO,
            _=>throw new NotSupportedException()
        };  
   }

    /// <summary>
    /// The whole chain runs for a line: offer, the chosen revision check and chapter through
    /// VerificaCapitulo, then the line procedure. The first result that is not ACEPTABLE ends the
    /// chain.
    /// </summary>
    public VerificacionOferta VerificaLinea(string p_empgrupo_cod, 
        string p_emp_cod, 
        string p_ggofetip_cod, 
        int p_n_ofe, 
        int p_n_revision, 
        int p_capitulo, 
        int p_n_linea,
        Permite p_permite, 
        Func<string, string, string,int, int, Permite, IRepositorioDeOfertasVenta.VerificacionOferta> p_verificaRevision
    ){   
        var l_respuesta = this.VerificaCapitulo(p_empgrupo_cod,p_emp_cod,p_ggofetip_cod,p_n_ofe,p_n_revision,p_capitulo,p_permite,p_verificaRevision);
        if (l_respuesta != VerificacionOferta.ACEPTABLE) {
            return l_respuesta;
        }
        // p_n_linea is checked only after its chapter has passed.
        Bd.Cs_b2x_verif_pkg.VERIF_LINEA_DOCUM(
            Transaccion,
            p_empgrupo_cod, 
            p_emp_cod,
            "V",
            p_ggofetip_cod,
            p_n_ofe,   
            p_n_revision,         
            p_capitulo,
            p_n_linea,
            "OFE",
            usuario.Ggclipr_cod,
            usuario.Usrnom_cod!,
            out decimal? l_verificacion
            );
            // The code is mapped the same way as in VerificaOferta.
            return (l_verificacion, p_permite) switch {
                (0, _)=> VerificacionOferta.ACEPTABLE, 
                (1,_)=>VerificacionOferta.BLOQUEADO,
                (2,_)=>VerificacionOferta.REQUIERE_SER_LIDER,
                (3, Permite.SOLO_SER_LIDER)=> VerificacionOferta.ACEPTABLE,
                (3,_)=>VerificacionOferta.BLOQUEADO,
                _=>throw new NotSupportedException()
                };
   }
   /// <summary>
   /// The verification enum is reused to report whether an address of type p_tipo already exists.
   /// REQUIERE_SER_LIDER means one exists, and ACEPTABLE means none was found, so a caller can
   /// refuse to create a duplicate.
   /// </summary>
   public VerificacionOferta VerifExisteDir(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe,
        int p_n_revision, IDireccionesOfertaVentaCrea.Tipo p_tipo ){

        var l_direccion =this.DameFichaDeDireccion(p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe,
        p_n_revision, p_tipo.ValorEnum());
         return l_direccion!= null ? VerificacionOferta.REQUIERE_SER_LIDER :VerificacionOferta.ACEPTABLE;
 
    }
    /// <summary>
    /// A complete offer is built in order on the current transaction: the header first, which
    /// assigns the offer and revision numbers, then each chapter, then its lines, then the finalize
    /// call, and last a read-back. With an empty p_capitulos only the header and the finalize call
    /// run. If a step throws, the steps already done are left to whoever owns the transaction.
    /// </summary>
    public Revision CreaOferta(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_ggclipr_cod, DateTime? p_f_ofe, 
        string? p_ggestado_cod, string? p_su_ref_ofe, string? p_comentario, CapituloDeNuevaOferta[] p_capitulos){
        var (l_n_ofe, l_n_revision )= IniciaCreaCabecera(p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_ggclipr_cod, p_f_ofe, p_ggestado_cod, p_su_ref_ofe,p_comentario);
        foreach (var l_capitulo in p_capitulos) {
            // Each chapter's number comes from CreaCapitulo, and the lines of that chapter are
            // added under that number.
            var l_n_cap = this.CreaCapitulo(p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, l_n_ofe, l_n_revision, l_capitulo.Descrip);
            foreach(var l_linea in l_capitulo.Lineas){
                this.CreaLineaOfertaNueva(p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, l_n_ofe, l_n_revision, l_n_cap, 
                    l_linea.Gaart_cod,l_linea.Descrip,l_linea.Gaalmnom_cod,l_linea.C_uni1,l_linea.Pr_precio, 
                    l_linea.Pj_dtomed,l_linea.F_entrprev, l_linea.Motivo);
            }
        }
        // Finalizing runs once, after every chapter and line exists.
        FinalizaCreaOferta(p_empgrupo_cod,p_emp_cod, p_ggofetip_cod,l_n_ofe, l_n_revision);

        return this.DameFichaOferta(p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, l_n_ofe, l_n_revision)!;
 
    }
    /// <summary>
    /// The offer header is created with the requesting user's name. The new offer and revision
    /// numbers are returned as a tuple for the chapter and line steps; a null from the procedure
    /// throws.
    /// </summary>
    private (int, int) IniciaCreaCabecera(string p_empgrupo_cod, string p_emp_cod,  string p_ggofetip_cod,
        int p_ggclipr_cod, DateTime? p_f_ofe, string? p_ggestado_cod, string? p_su_ref_ofe,string? p_comentario){
            Bd.Cs_b2x_pkg.CREA_OFECAB(
                Transaccion,
                p_empgrupo_cod,
                p_emp_cod,
                "V",
                p_ggofetip_cod,
                p_f_ofe,
                p_ggclipr_cod,
                p_ggestado_cod,
                p_su_ref_ofe,     
                p_comentario,     
                 idioma.CultureInfo.Name,  
                 usuario.Usrnom_cod,
                out int? l_n_ofe,
                out int? l_n_revision
            );   
            return (l_n_ofe!.Value, l_n_revision!.Value);
            
        }
    /// <summary>
    /// Unlike CreaLinea, this uses CREA_OFELIN, which takes the revision before the chapter and the
    /// culture after the date.
    /// </summary>
    private int CreaLineaOfertaNueva(string p_empgrupo_cod, string p_emp_cod, 
        string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo, string? p_gaart_cod, 
        string? p_descrip,string? p_gaalmnom_cod,decimal p_c_uni1,decimal? p_pr_precio, 
        decimal? p_pj_dtomed,DateTime? p_f_entrprev, string? p_motivo
        ){
            Bd.Cs_b2x_pkg.CREA_OFELIN(
                Transaccion,
                p_empgrupo_cod,
                p_emp_cod,
                "V",
                p_ggofetip_cod,
                p_n_ofe,
                p_n_revision,
                p_capitulo,       
                p_gaart_cod,
                p_descrip,
                p_gaalmnom_cod,
                p_c_uni1,
                p_pr_precio,
                p_pj_dtomed,
                p_f_entrprev,     
                idioma.CultureInfo.Name,
                p_motivo,
                out int? l_n_lin            
                );  
            // Throws if no line number is returned.
            return l_n_lin!.Value;

        }
    /// <summary>
    /// This call closes the creation sequence in CreaOferta and is made once per created offer.
    /// </summary>
    private void FinalizaCreaOferta(string p_empgrupo_cod, string p_emp_cod,
        string p_ggofetip_cod, int p_n_ofe, int p_n_revision){
            Bd.Cs_b2x_pkg.FINALIZA_OFERTA(
                Transaccion,
                p_empgrupo_cod,
                p_emp_cod,
                "V",
                p_ggofetip_cod,
                p_n_ofe,
                p_n_revision,
                idioma.CultureInfo.Name
            );
        }
    /// <summary>
    /// One revision of an offer is deleted.
    /// </summary>
    public void BorraRevision(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, 
        int p_n_revision){
            Bd.Cs_b2x_pkg.BORRA_REVISION(
                Transaccion,
                p_empgrupo_cod,
                p_emp_cod,
                "V",
                p_ggofetip_cod,
                p_n_ofe,
                p_n_revision,
                idioma.CultureInfo.Name            
            );
        }
    /// <summary>
    /// The whole offer is deleted by its type and number; no revision is passed.
    /// </summary>
    public void BorraOferta(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe){
        Bd.Cs_b2x_pkg.BORRA_OFER_COMP(
                Transaccion,
                p_empgrupo_cod,
                p_emp_cod, 
                "V",
                p_ggofetip_cod,
                p_n_ofe,
                idioma.CultureInfo.Name
        );
    }
    /// <summary>
    /// Surcharges come from DAME_REC_PIE with kind "OFE" and are mapped to DtoRec in the same way
    /// as discounts. A null BASE, PJ_DTO or IMPORTE throws.
    /// </summary>
    public IEnumerable<DtoRec> DameListaDeRecargos(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod,
        int p_n_ofe, int p_n_revision, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos){
             string l_opciones = LlamadasDalrazo.OpcionesListado(p_filtros, p_orden, p_pagina, p_elementos);
        return Bd.Cs_b2x_pkg.DAME_REC_PIE(
            Transaccion,
            p_empgrupo_cod, 
            p_emp_cod, 
            "V", 
            "OFE", 
            p_ggofetip_cod, 
            p_n_ofe, 
            p_n_revision, 
            idioma.CultureInfo.Name,
            l_opciones
            )
            .Select(p=>new DtoRec(p.GGDTOTIP_COD, p.GGDTOTIP_DES, p.BASE!.Value, p.PJ_DTO!.Value, p.IMPORTE!.Value, 
                p.MONEDAS_COD, p.MONEDAS_DES, p.MONEDAS_ISO))
            .ToArray();
        
    }

}
