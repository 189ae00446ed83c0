using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("KPIATENDIMENTO")]
    public class KPIAtendimento : SyncEntity
    {
        [Key] [Column("IDKPIATENDIMENTO")]
        public long IDKPIAtendimento { get; set; }
        [Column("ATENDIMENTOSCLIENTES")]
        public long? AtendimentosClientes { get; set; }
        [Column("ATENDIMENTOSCOMATIVIDADE")]
        public long? AtendimentosComAtividade { get; set; }
        [Column("ATENDIMENTOSNAOCLIENTES")]
        public long? AtendimentosNaoClientes { get; set; }
    }
}
