using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("LEADINFORMACOESADICIONAIS")]
    public class LeadInformacoesAdicionais : SyncEntity
    {
        [Key] [Column("IDLEADINFORMACOESADICIONAIS")]
        public long IDLeadInformacoesAdicionais { get; set; }
        [Column("CONFIGURADORLEADADICIONAISENTIDADE")]
        public string ConfiguradorLeadAdicionaisEntidade { get; set; }
        [Column("IDCONFIGURADORLEADADICIONAIS")]
        public long IDConfiguradorLeadAdicionais { get; set; }
        [Column("IDLEAD")]
        public long IDLead { get; set; }
        [Column("VALOR")]
        public string Valor { get; set; }
        [Column("VALORTRATADO")]
        public DateTime ValorTratado { get; set; }
    }
}
