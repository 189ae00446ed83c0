using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("MAPASOLICITACAOOCORRENCIA")]
    public class MapaSolicitacaoOcorrencia : SyncEntity
    {
        [Key] [Column("IDMAPASOLICITACAOOCORRENCIA")]
        public long IDMapaSolicitacaoOcorrencia { get; set; }
    }
}
