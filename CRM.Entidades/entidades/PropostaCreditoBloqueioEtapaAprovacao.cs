using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PROPOSTACREDITOBLOQUEIOETAPAAPROVACAO")]
    public class PropostaCreditoBloqueioEtapaAprovacao : SyncEntity
    {
        [Key] [Column("IDPROPOSTACREDITOBLOQUEIOETAPAAPROVACAO")]
        public long IDPropostaCreditoBloqueioEtapaAprovacao { get; set; }
        [Column("DADOSCORRECAO")]
        public string DadosCorrecao { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime? DataHoraCadastro { get; set; }
        [Column("IDPROPOSTACREDITOBLOQUEIOETAPA")]
        public long? IDPropostaCreditoBloqueioEtapa { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("SITUACAO")]
        public int? Situacao { get; set; }
        [Column("VALORSUGERIDO")]
        public decimal? Valorsugerido { get; set; }
        [Column("JUSTIFICATIVA")]
        public string Justificativa { get; set; }
    }
}
