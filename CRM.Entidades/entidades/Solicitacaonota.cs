using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAONOTA")]
    public class Solicitacaonota : SyncEntity
    {
        [Key] [Column("IDSOLICITACAONOTA")]
        public long IDSolicitacaoNota { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime? DataHoraCadastro { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("FEEDBACK")]
        public string Feedback { get; set; }
        [Column("IDSOLICITACAO")]
        public long? IDSolicitacao { get; set; }
        [Column("IDSOLICITACAOSTATUS")]
        public long? IDSolicitacaoStatus { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("IDUSUARIOANTERIOR")]
        public long? IDUsuarioAnterior { get; set; }
        [Column("IDUSUARIOCRIADOR")]
        public long? IDUsuarioCriador { get; set; }
    }
}
