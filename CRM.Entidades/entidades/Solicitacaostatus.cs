using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAOSTATUS")]
    public class Solicitacaostatus : SyncEntity
    {
        [Key] [Column("IDSOLICITACAOSTATUS")]
        public long IDSolicitacaoStatus { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime? DataHoraCadastro { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDSOLICITACAO")]
        public long? IDSolicitacao { get; set; }
        [Column("IDSTATUSSOLICITACAO")]
        public long? IDStatusSolicitacao { get; set; }
        [Column("SS")]
        public string Ss { get; set; }
    }
}
