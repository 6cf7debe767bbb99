namespace Dalrazo.Bd;

/// <summary>
/// Stand-in for the ERP's Oracle package CS_B2X_PKG, the B2B portal's package: listings, creates, updates, deletes, copies and confirmations.
/// It works on the in-memory tables of the transaction's connection (TablasEnMemoria); its
/// procedures are spread over the files Cs_b2x_pkg.*.cs, its row types over Filas/.
/// </summary>
public static partial class Cs_b2x_pkg
{
}
