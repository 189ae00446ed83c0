using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPA")]
    public class CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa : SyncEntity
    {
        [Key] [Column("IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPA")]
        public long IDCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa { get; set; }
        [Column("DATAHORA")]
        public DateTime DataHora { get; set; }
        [Column("IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO")]
        public long? IDCampoDemonstrativoAutorizacaoFechamento { get; set; }
        [Column("IDREGRAETAPA")]
        public long? IDRegraEtapa { get; set; }
        [NotMapped]
        public long IDUsuario { get; set; }
        [Column("SITUACAO")]
        public int? Situacao { get; set; }
    }
}
