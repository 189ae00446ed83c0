using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHA")]
    public class Campanha : SyncEntity
    {
        [Key] [Column("IDCAMPANHA")]
        public long IDCampanha { get; set; }
        [Column("TIPOCAMPANHA")]
        public int TipoCampanha { get; set; }
        [Column("TIPOCAMPANHADESCRICAO")]
        public int TipoCampanhaDescricao { get; set; }
    }
}
