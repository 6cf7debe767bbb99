using Dalrazo.Modelos;

namespace Dalrazo.Api.Abstracciones.B2B.Modelos;

/// <summary>
/// The user of the request: e-mail, profile, user name and the customer, agent or partner code the
/// user acts for.
/// </summary>
public sealed record UsuarioDePeticion(IdUsuario Email, string Perfil, string? Usrnom_cod, int? Ggclipr_cod, int? Gvagente_cod, int? Xxx_cod);
