/*
 * Reads and writes a JSON-encoded settings section, keyed by group code, company code and section
 * name, through two routines of an Oracle parameters package. DameValores calls a function whose
 * CLOB return value holds the JSON. A null CLOB becomes the default of the requested type;
 * otherwise the JSON is deserialized into that type. ActualizaValores serializes any object to
 * JSON, sends it as a CLOB input, and turns a non-null output message from the procedure into an
 * exception. Both methods run on the connection of the unit of work's current transaction and
 * neither commits here.
 */
using Oracle.ManagedDataAccess.Client;
using Dalrazo.Api.Abstracciones.B2B.Repositorios;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Filtros;
using System.Data;
using System.Text.Json;

namespace Dalrazo.Api.ProcesosDalrazo.B2B.Repositorios
{
    /// <summary>
    /// Registered with a scoped lifetime, so within one dependency-injection scope every caller
    /// shares this instance and its unit of work.
    /// </summary>
    [Repositorio(typeof(IRepositorioDeSeccionesAjustes), Microsoft.Extensions.DependencyInjection.ServiceLifetime.Scoped)]
    public class RepositorioDeSeccionesAjustes : IRepositorioDeSeccionesAjustes
    {
        readonly IUnidadDeTrabajo unidadDeTrabajo;

        /// <summary>
        /// Read on every call rather than cached, so each command uses whatever transaction the
        /// unit of work holds at that moment.
        /// </summary>
        IDbTransaction Transaccion { get => unidadDeTrabajo.Transaccion; }

        public RepositorioDeSeccionesAjustes(IUnidadDeTrabajo p_unidadDeTrabajo)
        {
            this.unidadDeTrabajo = p_unidadDeTrabajo;
        }

        /// <summary>
        /// TValor must match the JSON shape stored for the section; the same section written by
        /// ActualizaValores is read back here.
        /// </summary>
        public TValor? DameValores<TValor>(string p_empgrupo_cod, string p_emp_cod, string p_seccion)
        {
            // The CLOB parameter types and the OracleClob cast below need the Oracle provider, so
            // any other connection type throws NotSupportedException before a command is built.
            if (this.Transaccion.Connection is not OracleConnection conexion)
                throw new NotSupportedException();

            string? json;
            using (OracleCommand comando = conexion.CreateCommand())
            {
                comando.CommandText = "PARAM_B2X_PKG.DAME_VALOR_STRING";
                comando.CommandType = CommandType.StoredProcedure;

                // The command does not set BindByName, so the Oracle provider binds parameters by
                // position and the return value must be added first, followed by the inputs in the
                // function's declared order.
                var retorno = comando.CreateParameter();
                retorno.OracleDbType = OracleDbType.Clob;
                retorno.Direction = ParameterDirection.ReturnValue;
                comando.Parameters.Add(retorno);

                var p_empgrupo_codCampo = comando.CreateParameter();
                p_empgrupo_codCampo.ParameterName = "P_EMPGRUPO_COD";
                p_empgrupo_codCampo.OracleDbType = OracleDbType.Varchar2;
                // Size bounds the bound text at 4 characters, matching the code length the package
                // expects; section names get 50.
                p_empgrupo_codCampo.Size = 4;
                p_empgrupo_codCampo.Direction = ParameterDirection.Input;
                p_empgrupo_codCampo.Value = p_empgrupo_cod;
                comando.Parameters.Add(p_empgrupo_codCampo);

                var p_emp_codCampo = comando.CreateParameter();
                p_emp_codCampo.ParameterName = "P_EMP_COD";
                p_emp_codCampo.OracleDbType = OracleDbType.Varchar2;
                p_emp_codCampo.Size = 4;
                p_emp_codCampo.Direction = ParameterDirection.Input;
                p_emp_codCampo.Value = p_emp_cod;
                comando.Parameters.Add(p_emp_codCampo);

                var p_seccionCampo = comando.CreateParameter();
                p_seccionCampo.ParameterName = "P_SECCION";
                p_seccionCampo.OracleDbType = OracleDbType.Varchar2;
                p_seccionCampo.Size = 50;
                p_seccionCampo.Direction = ParameterDirection.Input;
                p_seccionCampo.Value = p_seccion;
                comando.Parameters.Add(p_seccionCampo);

                comando.ExecuteNonQuery();

                // The return value is an OracleClob; the using block disposes it once its text has
                // been copied into json.
                using var oracleClob = (Oracle.ManagedDataAccess.Types.OracleClob)retorno.Value;
                if (oracleClob.IsNull)
                    json = null;
                else
                    json = oracleClob.Value;
            }
            // A null CLOB gives default(TValor): null for reference or nullable types, and zero
            // values for plain value types, such as 0 for int.
            if (json is null)
                return default(TValor);
            // Default serializer options apply, so property names must match the JSON case
            // exactly; a stored literal null also yields null.
            return JsonSerializer.Deserialize<TValor>(json);
        }


        public void ActualizaValores(string p_empgrupo_cod, string p_emp_cod, string p_seccion, object p_objeto)
        {
            if (this.Transaccion.Connection is not OracleConnection conexion)
                throw new NotSupportedException();

            // The parameter is typed object, so the serializer writes the runtime type's public
            // properties; a null object is sent as the text null.
            var json = JsonSerializer.Serialize(p_objeto);

            using (OracleCommand comando = conexion.CreateCommand())
            {
                comando.CommandText = "PARAM_B2X_PKG.ACTUALIZA_PARAM_STRING";
                comando.CommandType = CommandType.StoredProcedure;

                // Parameters are bound by position here as well, so their order must follow the
                // procedure's declaration.
                var p_empgrupo_codCampo = comando.CreateParameter();
                p_empgrupo_codCampo.ParameterName = "P_EMPGRUPO_COD";
                p_empgrupo_codCampo.OracleDbType = OracleDbType.Varchar2;
                p_empgrupo_codCampo.Size = 4;
                p_empgrupo_codCampo.Direction = ParameterDirection.Input;
                p_empgrupo_codCampo.Value = p_empgrupo_cod;
                comando.Parameters.Add(p_empgrupo_codCampo);

                var p_emp_codCampo = comando.CreateParameter();
                p_emp_codCampo.ParameterName = "P_EMP_COD";
                p_emp_codCampo.OracleDbType = OracleDbType.Varchar2;
                p_emp_codCampo.Size = 4;
                p_emp_codCampo.Direction = ParameterDirection.Input;
                p_emp_codCampo.Value = p_emp_cod;
                comando.Parameters.Add(p_emp_codCampo);

                var p_seccionCampo = comando.CreateParameter();
                p_seccionCampo.ParameterName = "P_SECCION";
                p_seccionCampo.OracleDbType = OracleDbType.Varchar2;
                p_seccionCampo.Size = 50;
                p_seccionCampo.Direction = ParameterDirection.Input;
                p_seccionCampo.Value = p_seccion;
                comando.Parameters.Add(p_seccionCampo);

                var p_valor = comando.CreateParameter();
                p_valor.ParameterName = "P_VALOR";
                p_valor.OracleDbType = OracleDbType.Clob;
                p_valor.Direction = ParameterDirection.Input;
                // The JSON string is passed directly as the CLOB value; the provider converts it.
                p_valor.Value = json;
                comando.Parameters.Add(p_valor);

                // The procedure reports why it rejects the update through this 4000-character
                // output, read after the call.
                var p_mensaje_error = comando.CreateParameter();
                p_mensaje_error.ParameterName = "P_MENSAJE_ERROR";
                p_mensaje_error.OracleDbType = OracleDbType.Varchar2;
                p_mensaje_error.Size = 4000;
                p_mensaje_error.Direction = ParameterDirection.Output;
                comando.Parameters.Add(p_mensaje_error);

                comando.ExecuteNonQuery();

                // Only a non-null message means rejection; a null output means the update was
                // accepted, and database errors still surface from ExecuteNonQuery itself.
                if (p_mensaje_error.Value is Oracle.ManagedDataAccess.Types.OracleString { IsNull: false } l_mensaje)
                    throw new ParametrosIncorrectosException(l_mensaje.Value);
            }
        }
    }
}
