using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("LEADANEXO")]
    public class LeadAnexo : SyncEntity
    {
        [Key] [Column("IDLEADANEXO")]
        public long IDLeadAnexo { get; set; }
        [Column("ANEXO")]
        public string Anexo { get; set; }
        [Column("DATAHORAALTERACAO")]
        public DateTime DataHoraAlteracao { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("EXCLUIDO")]
        public bool Excluido { get; set; }
        [Column("NOMEANEXO")]
        public string NomeAnexo { get; set; }
    }
}
