using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORLEADADICIONAIS")]
    public class ConfiguradorLeadAdicionais : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORLEADADICIONAIS")]
        public long IDConfiguradorLeadAdicionais { get; set; }
        [NotMapped]
        public string Chave { get; set; }
        [Column("EXIBIR")]
        public ConfiguracaoExibicaoSeletor Exibir { get; set; }
        [Column("IDCONFIGURADORLEAD")]
        public long? IDConfiguradorLead { get; set; }
        [Column("NOMENCLATURA")]
        public string Nomenclatura { get; set; }
        [NotMapped]
        public TipoInformacaoAdicionalLeadEnum Tipo { get; set; }
    }
}
