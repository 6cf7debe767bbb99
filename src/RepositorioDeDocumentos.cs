/*
 * Checks document header and line data with database verification routines and wraps their output
 * parameters in the result types of IRepositorioDeDocumentos. Every call runs on the transaction
 * that the unit of work holds at call time, and several also pass the request culture name as
 * their language argument. The line checks build a LineaValida from output parameters. The code
 * checks (shipping mode, document type, state) build a ResultadoValidacion whose text and flag
 * depend on an "S" marker, and the price check returns the routine's value unchanged.
 */
using System;
using System.Data;
using Dalrazo.Api.Abstracciones.B2B.Modelos;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Bd.Servicios;
using Dalrazo.Filtros;
using Dalrazo.Idiomas.Configuraciones;
using Dalrazo.Idiomas.Modelos;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios;

public class RepositorioDeDocumentos : IRepositorioDeDocumentos
{
    protected readonly IUnidadDeTrabajo unidadDeTrabajo;
    protected readonly IdiomaDePeticion idioma;
    protected readonly UsuarioDePeticion usuario;

    /// <summary>
    /// Protected, so instances are created through derived types; it only stores the unit of work,
    /// request language and request user it receives.
    /// </summary>
    protected RepositorioDeDocumentos(IUnidadDeTrabajo p_unidadDeTrabajo, IdiomaDePeticion p_idioma, UsuarioDePeticion p_usuario)
    {
        this.unidadDeTrabajo = p_unidadDeTrabajo;
        this.idioma = p_idioma;
        this.usuario =p_usuario;
    }

    /// <summary>
    /// Read anew on every access, so each routine joins whatever transaction the unit of work
    /// exposes at that moment instead of one captured at construction.
    /// </summary>
    private IDbTransaction Transaccion => this.unidadDeTrabajo.Transaccion;

    /// <summary>
    /// Passes the article code and first quantity straight to VERIF_CAMBIO_LIN and maps its six
    /// outputs into LineaValida; the constructor takes the split values before c_uni2, with
    /// fecha_precio last.
    /// </summary>
    public IRepositorioDeDocumentos.LineaValida DameDatosLinea(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, DateTime p_fecha, string p_gaart_cod, decimal? p_c_uni1)
    {
        Dalrazo.Bd.Cs_b2x_verif_pkg.VERIF_CAMBIO_LIN(this.Transaccion,
                                                   p_empgrupo_cod,
                                                   p_emp_cod,
                                                   "V",
                                                   p_ggclipr_cod,
                                                   p_fecha,
                                                   p_gaart_cod,
                                                   p_c_uni1,
                                                   out var des,
                                                   out var gaart_descrip,
                                                   out var fecha_precio,
                                                   out var c_uni2,
                                                   out var split,
                                                   out var split_descrip,
                                                   null);
        return new IRepositorioDeDocumentos.LineaValida(des, gaart_descrip, split, split_descrip, c_uni2, fecha_precio);
    }

    /// <summary>
    /// Uses VERIF_CAMBIA_FECHA with the document identity plus the line number, article and first
    /// quantity read from p_linea, so p_linea must not be null. The two description outputs fill
    /// the slots that DameDatosLinea fills with des and gaart_descrip, and both split values are
    /// null because this routine returns none.
    /// </summary>
    public IRepositorioDeDocumentos.LineaValida DameDatosLineaEdicionFechaDocumento(string p_empgrupo_cod, string p_emp_cod, string p_tipo, string p_ggxxxtip_cod, int p_docum, int p_ggclipr_cod, DateTime p_fecha, IDocumentoLinea p_linea)
    {
        Dalrazo.Bd.Cs_b2x_verif_pkg.VERIF_CAMBIA_FECHA(this.Transaccion,
                                                     p_empgrupo_cod,
                                                     p_emp_cod,
                                                     "V",
                                                     p_ggxxxtip_cod,
                                                     p_docum,
                                                     p_linea.N_lin,
                                                     p_tipo,
                                                     p_fecha,
                                                     p_linea.Gaart_cod,
                                                     p_linea.C_uni1,
                                                     this.idioma.CultureInfo.Name,
                                                     out var cli_dir_des,
                                                     out var ofw_gcocab_origen_des,
                                                     out var fecha_precio,
                                                     out var c_uni2,
                                                     null);
        return new IRepositorioDeDocumentos.LineaValida(cli_dir_des, ofw_gcocab_origen_des, null, null, c_uni2, fecha_precio);
    }

    /// <summary>
    /// Same routine and mapping as DameDatosLinea, but the article code and first quantity come
    /// from p_linea, which must not be null.
    /// </summary>
    public IRepositorioDeDocumentos.LineaValida DameDatosLineaFechaDocumento(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, DateTime p_fecha, IDocumentoLinea p_linea)
    {
        Dalrazo.Bd.Cs_b2x_verif_pkg.VERIF_CAMBIO_LIN(this.Transaccion,
                                                   p_empgrupo_cod,
                                                   p_emp_cod,
                                                   "V",
                                                   p_ggclipr_cod,
                                                   p_fecha,
                                                   p_linea.Gaart_cod,
                                                   p_linea.C_uni1,
                                                   out var des,
                                                   out var gaart_descrip,
                                                   out var fecha_precio,
                                                   out var c_uni2,
                                                   out var split,
                                                   out var split_descrip,
                                                   null);
        return new IRepositorioDeDocumentos.LineaValida(des, gaart_descrip, split, split_descrip, c_uni2, fecha_precio);
    }

    public IRepositorioDeDocumentos.ResultadoValidacion DameDatosModoEnvio(string p_empgrupo_cod, string p_emp_cod, string p_ggmenvio_cod)
    {
        Dalrazo.Bd.Cs_b2x_verif_pkg.VERIF_MENVIO(this.Transaccion, p_ggmenvio_cod, idioma.CultureInfo.Name, out var descrip, out var descrip_ok, out var descrip_error,null);
        // Only an exact "S" counts as valid, giving the description and true; any other flag, null
        // included, gives the error text and false, so a flag of "N" yields (descrip_error,
        // false).
        return new IRepositorioDeDocumentos.ResultadoValidacion(descrip_ok == "S" ? descrip : descrip_error, descrip_ok == "S");

    }

    public IRepositorioDeDocumentos.ResultadoValidacion DameDatosTipoDocum(string p_empgrupo_cod, string p_emp_cod, string p_documento, string p_ggxxxtip_cod)
    {
        Dalrazo.Bd.Cs_b2x_verif_pkg.VERIF_TIPO_DOCUM(this.Transaccion, p_empgrupo_cod, p_emp_cod, "V", p_ggxxxtip_cod, p_documento, idioma.CultureInfo.Name, out var tipo_docum, out var tipo_docum_ok, out var tipo_docum_error,null);
        // Same "S" rule as DameDatosModoEnvio, applied to the document type text and its error
        // text.
        return new IRepositorioDeDocumentos.ResultadoValidacion(tipo_docum_ok == "S" ? tipo_docum : tipo_docum_error, tipo_docum_ok == "S");
    }

    public IRepositorioDeDocumentos.ResultadoValidacion DameDatosTipoEstado(string p_empgrupo_cod, string p_emp_cod, string p_ggestado_cod)
    {
        Dalrazo.Bd.Cs_b2x_verif_pkg.VERIF_ESTADO_DOCUM(this.Transaccion, p_empgrupo_cod, p_emp_cod, "V", p_ggestado_cod, idioma.CultureInfo.Name, out var estado_docum, out var estado_docum_ok, out var estado_docum_error,null);
        // Same "S" rule, applied to the state description and its error text.
        return new IRepositorioDeDocumentos.ResultadoValidacion(estado_docum_ok == "S" ? estado_docum : estado_docum_error, estado_docum_ok == "S");
    }

    public decimal? DamePrecioLinea(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, DateTime p_fecha, string p_gaart_cod, decimal p_c_uni1)
    {
        // The routine's value is returned as is, so a null result reaches the caller unchanged;
        // here the quantity is required, unlike in DameDatosLinea.
        return Dalrazo.Bd.Cs_b2x_verif_pkg.VERIF_CANT_CLI_ART(this.Transaccion,p_empgrupo_cod, p_emp_cod, "V", p_ggclipr_cod, p_fecha, p_gaart_cod, p_c_uni1,null);
    }

}
