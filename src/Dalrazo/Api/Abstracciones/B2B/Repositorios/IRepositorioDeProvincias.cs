using Dalrazo.Filtros;

namespace Dalrazo.Api.Abstracciones.B2B.Repositorios;

public interface IRepositorioDeProvincias
{
    public record Provincia(string? Paises_cod, string? Paises_nom, string? Provi_cod, string? Provi_nom);

    IEnumerable<Provincia> DameLista(string p_paises_cod, Condicion? p_condicion, Ordenacion? p_orden, int? p_pagina, int? p_elementos);
}
