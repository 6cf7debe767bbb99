namespace Dalrazo.Bd;

/// <summary>
/// Stand-in for the ERP's Oracle package CS_B2X_VERIF_PKG, the B2B portal's checks: each looks the data up and returns the code the repositories map.
/// It works on the in-memory tables of the transaction's connection (TablasEnMemoria); its
/// procedures are spread over the files Cs_b2x_verif_pkg.*.cs, its row types over Filas/.
/// </summary>
public static partial class Cs_b2x_verif_pkg
{
}
