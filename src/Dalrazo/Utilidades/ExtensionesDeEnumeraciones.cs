namespace Dalrazo.Utilidades;

/// <summary>
/// The text an enumeration value is sent to the packages as: the member's name.
/// </summary>
public static class ExtensionesDeEnumeraciones
{
    public static string ValorEnum(this Enum p_valor) => p_valor.ToString();
}
