using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOMAQUINAITEM")]
    public class AvaliacaoMaquinaItem : SyncEntity
    {
        [Key] [Column("IDAVALIACAOMAQUINAITEM")]
        public long IDAvaliacaoMaquinaItem { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
    }
}
