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
        [Column("DATAHORA")]
        public DateTime DataHora { get; set; }
        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }
    }
}
