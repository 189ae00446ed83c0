using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICAEXIBICAO")]
    public class ConfiguradorGestaoOportunidadesVendaDiretaFabricaExibicao : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICAEXIBICAO")]
        public long IDConfiguradorGestaoOportunidadesVendaDiretaFabricaExibicao { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDOPORTUNIDADE_FUNIL")]
        public long? IDOportunidade_Funil { get; set; }
        [Column("IDOPORTUNIDADE_FUNIL_ETAPA")]
        public long? IDOportunidade_Funil_Etapa { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
    }
}
