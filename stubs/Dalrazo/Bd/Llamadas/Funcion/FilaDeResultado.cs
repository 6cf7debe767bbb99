using System.Globalization;
using System.Reflection;

namespace Dalrazo.Bd.Llamadas.Funcion;

/// <summary>
/// Stand-in for the typed rows a package function returns: each row interface (IDAME_LISTA_…) is
/// served by a proxy that reads its properties from an in-memory row, converted to the property's type.
/// </summary>
public class FilaDeResultado : DispatchProxy
{
    private Fila fila = new();

    public static T Crea<T>(Fila p_fila)
    {
        var l_proxy = DispatchProxy.Create<T, FilaDeResultado>();
        ((FilaDeResultado)(object)l_proxy!).fila = p_fila;
        return l_proxy;
    }

    protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
    {
        if (targetMethod is null || !targetMethod.Name.StartsWith("get_"))
            throw new NotSupportedException(targetMethod?.Name);
        return Convierte(this.fila.Valor(targetMethod.Name[4..]), targetMethod.ReturnType);
    }

    /// <summary>
    /// Converts a stored value to a column's type: numbers between numeric types, dates from text.
    /// </summary>
    public static object? Convierte(object? p_valor, Type p_tipo)
    {
        var l_tipo = Nullable.GetUnderlyingType(p_tipo) ?? p_tipo;
        if (p_valor is null)
            return l_tipo.IsValueType && l_tipo == p_tipo ? Activator.CreateInstance(l_tipo) : null;
        if (l_tipo.IsInstanceOfType(p_valor))
            return p_valor;
        if (l_tipo == typeof(string))
            return Convert.ToString(p_valor, CultureInfo.InvariantCulture);
        if (l_tipo == typeof(DateTime))
            return p_valor is string l_texto ? DateTime.Parse(l_texto, CultureInfo.InvariantCulture) : Convert.ToDateTime(p_valor, CultureInfo.InvariantCulture);
        return Convert.ChangeType(p_valor, l_tipo, CultureInfo.InvariantCulture);
    }
}
