namespace Dalrazo.Bd;

/// <summary>
/// Stand-in for the ERP's Oracle package CS_ACCLOGIN_PKG, the portal's user accounts.
/// It works on the in-memory tables of the transaction's connection (TablasEnMemoria); its
/// procedures are spread over the files Cs_acclogin_pkg.*.cs, its row types over Filas/.
/// </summary>
public static partial class Cs_acclogin_pkg
{
}
