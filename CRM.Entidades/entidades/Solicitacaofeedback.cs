using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAOFEEDBACK")]
    public class Solicitacaofeedback : SyncEntity
    {
        [Key] [Column("IDSOLICITACAOFEEDBACK")]
        public long IDSolicitacaoFeedback { get; set; }
        [Column("AVALIACAO")]
        public int? Avaliacao { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime? DataHoraCadastro { get; set; }
        [Column("DATARETORNOCLIENTE")]
        public DateTime? DataRetornoCliente { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDSOLICITACAO")]
        public long? IDSolicitacao { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
    }
}
