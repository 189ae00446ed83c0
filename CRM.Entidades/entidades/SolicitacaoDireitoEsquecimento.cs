using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAODIREITOESQUECIMENTO")]
    public class SolicitacaoDireitoEsquecimento : SyncEntity
    {
        [Key] [Column("IDSOLICITACAODIREITOESQUECIMENTO")]
        public long IDSolicitacaoDireitoEsquecimento { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("CPF")]
        public string Cpf { get; set; }
        [Column("DATAHORASOLICITACAO")]
        public DateTime? Datahorasolicitacao { get; set; }
        [Column("IDUSUARIOSOLICITACAO")]
        public long? Idusuariosolicitacao { get; set; }
        [Column("STATUS")]
        public int? Status { get; set; }
    }
}
