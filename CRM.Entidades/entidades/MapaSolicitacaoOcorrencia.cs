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
        [Column("CHAVEINTEGRACAO")]
        public string ChaveIntegracao { get; set; }
        [Column("IDMAPASOLICITACAO")]
        public long? IDMapaSolicitacao { get; set; }
    }
}
