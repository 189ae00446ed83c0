using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTOEXIBICAO")]
    public class ConfiguradorGestaoOportunidadesDataFechamentoExibicao : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTOEXIBICAO")]
        public long IDConfiguradorGestaoOportunidadesDataFechamentoExibicao { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("EXIBIRVERMELHO")]
        public bool? Exibirvermelho { get; set; }
        [Column("IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO")]
        public long? IDConfiguradorGestaoOportunidadesDataFechamento { get; set; }
        [Column("IDOPORTUNIDADE_FUNIL")]
        public long? IDOportunidade_Funil { get; set; }
        [Column("IDOPORTUNIDADE_FUNIL_ETAPA")]
        public long? IDOportunidade_Funil_Etapa { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("PRAZOMAXIMOCADASTRO")]
        public string PrazoMaximoCadastro { get; set; }
    }
}
