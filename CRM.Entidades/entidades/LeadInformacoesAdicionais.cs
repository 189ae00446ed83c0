using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("LEADINFORMACOESADICIONAIS")]
    public class LeadInformacoesAdicionais : SyncEntity
    {
        [Key] [Column("IDLEADINFORMACOESADICIONAIS")]
        public long IDLeadInformacoesAdicionais { get; set; }
        [NotMapped]
        public ConfiguradorLeadAdicionais ConfiguradorLeadAdicionaisEntidade { get; set; }
        [Column("IDCONFIGURADORLEADADICIONAIS")]
        public long IDConfiguradorLeadAdicionais { get; set; }
        [Column("IDLEAD")]
        public long IDLead { get; set; }
        [Column("VALOR")]
        public string Valor { get; set; }
        [NotMapped]
        public object ValorTratado { get; set; }
    }
}
