/*
 * A plain holder without sqlite-net attributes; the key starts at -1, and Nomenclatura holds a
 * fixed default label until it is replaced.
 */
using SQLite;
using System;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.oportunidade
{
    public class ConfiguradorGestaoOportunidadesVendaDiretaFabrica
    {
        public long IDConfiguradorGestaoOportunidadesVendaDiretaFabrica { get; set; } = -1;
        public string Nomenclatura { get; set; } = "Venda Direta de Fábrica";
        public long IDUsuarioCadastro { get; set; }
        public DateTime DataHoraCadastro { get; set; }
    }
}
