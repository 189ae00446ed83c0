/*
 * Maps one row through explicit Column names but with no PrimaryKey attribute; the id starts at
 * -1, and ExibirDadosRevenda is a bool column that is false until set.
 */
using SQLite;
using System;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.oportunidade
{
    public class ConfiguradorOportunidadeRevenda
    {
        [Column("IDCONFIGURADORGESTAOOPORTUNIDADERREVENDA")]
        public long IDConfiguradorGestaoOportunidaderRevenda { get; set; } = -1;

        [Column("EXIBIRDADOSREVENDA")]
        public bool ExibirDadosRevenda { get; set; }

        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }

        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
    }
}
