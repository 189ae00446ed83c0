using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHACONDICAOTABELAPRECO")]
    public class Campanhacondicaotabelapreco : SyncEntity
    {
        [Key] [Column("IDCAMPANHACONDICAOTABELAPRECO")]
        public long IDCampanhacondicaotabelapreco { get; set; }
    }
}
