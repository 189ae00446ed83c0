using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("KPIATENDIMENTO")]
    public class KPIAtendimento : SyncEntity
    {
        [Key] [Column("IDKPIATENDIMENTO")]
        public long IDKPIAtendimento { get; set; }
        [Column("ATENDIMENTOSCLIENTES")]
        public decimal AtendimentosClientes { get; set; }
        [Column("ATENDIMENTOSCOMATIVIDADE")]
        public decimal AtendimentosComAtividade { get; set; }
        [Column("ATENDIMENTOSNAOCLIENTES")]
        public decimal AtendimentosNaoClientes { get; set; }
        [Column("DATAREGISTRO")]
        public DateTime DataRegistro { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
    }
}
