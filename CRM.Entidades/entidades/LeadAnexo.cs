using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("LEADANEXO")]
    public class LeadAnexo : SyncEntity
    {
        [Key] [Column("IDLEADANEXO")]
        public long IDLeadAnexo { get; set; }
        [Column("ANEXO")]
        public byte[] Anexo { get; set; }
        [NotMapped]
        public DateTime DataHoraAlteracao { get; set; }
        [NotMapped]
        public string Descricao { get; set; }
        [Column("EXCLUIDO")]
        public bool Excluido { get; set; }
        [Column("IDLEAD")]
        public long? IDLead { get; set; }
        [Column("NOMEANEXO")]
        public string NomeAnexo { get; set; }
    }
}
