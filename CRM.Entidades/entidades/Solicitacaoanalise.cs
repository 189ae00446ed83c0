using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAOANALISE")]
    public class Solicitacaoanalise : SyncEntity
    {
        [Key] [Column("IDSOLICITACAOANALISE")]
        public long IDSolicitacaoAnalise { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime? DataHoraCadastro { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDSOLICITACAO")]
        public long? IDSolicitacao { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("IMPROCEDENTE")]
        public bool? Improcedente { get; set; }
        [Column("PROCEDENTE")]
        public bool? Procedente { get; set; }
    }
}
