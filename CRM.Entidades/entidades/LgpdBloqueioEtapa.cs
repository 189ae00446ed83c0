using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("LGPDBLOQUEIOETAPA")]
    public class LgpdBloqueioEtapa : SyncEntity
    {
        [Key] [Column("IDLGPDBLOQUEIOETAPA")]
        public long IDLgpdBloqueioEtapa { get; set; }
        [NotMapped]
        public DateTime DataHora { get; set; }
        [Column("IDREGRAETAPA")]
        public long? IDRegraEtapa { get; set; }
        [Column("IDSOLICITACAODIREITOESQUECIMENTO")]
        public long? IDSolicitacaoDireitoEsquecimento { get; set; }
        [NotMapped]
        public long IDUsuario { get; set; }
        [Column("SITUACAO")]
        public int? Situacao { get; set; }
    }
}
