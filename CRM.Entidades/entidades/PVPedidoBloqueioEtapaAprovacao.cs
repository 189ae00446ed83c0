using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOBLOQUEIOETAPAAPROVACAO")]
    public class PVPedidoBloqueioEtapaAprovacao : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOBLOQUEIOETAPAAPROVACAO")]
        public long IDPVPedidoBloqueioEtapaAprovacao { get; set; }
        [Column("DADOSCORRECAO")]
        public string DadosCorrecao { get; set; }
        [Column("DATAHORA")]
        public DateTime? DataHora { get; set; }
        [Column("IDPVPEDIDOBLOQUEIOETAPA")]
        public long? IDPVPedidoBloqueioEtapa { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("SITUACAO")]
        public int? Situacao { get; set; }
    }
}
