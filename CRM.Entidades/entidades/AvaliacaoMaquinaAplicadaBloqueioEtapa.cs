using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOMAQUINAAPLICADABLOQUEIOETAPA")]
    public class AvaliacaoMaquinaAplicadaBloqueioEtapa : SyncEntity
    {
        [Key] [Column("IDAVALIACAOMAQUINAAPLICADABLOQUEIOETAPA")]
        public long IDAvaliacaoMaquinaAplicadaBloqueioEtapa { get; set; }
        [NotMapped]
        public DateTime DataHora { get; set; }
        [NotMapped]
        public long IDUsuario { get; set; }
    }
}
