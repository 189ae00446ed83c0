using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PROPOSTACREDITOBLOQUEIOETAPA")]
    public class PropostaCreditoBloqueioEtapa : SyncEntity
    {
        [Key] [Column("IDPROPOSTACREDITOBLOQUEIOETAPA")]
        public long IDPropostaCreditoBloqueioEtapa { get; set; }
        [Column("BLO")]
        public string Blo { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDPROPOSTACREDITO")]
        public long? IDPropostaCredito { get; set; }
        [Column("IDREGRAETAPA")]
        public long? IDRegraEtapa { get; set; }
        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }
        [Column("SITUACAO")]
        public int? Situacao { get; set; }
    }
}
