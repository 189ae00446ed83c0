using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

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
