using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOBLOQUEIOETAPA")]
    public class PVPedidoBloqueioEtapa : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOBLOQUEIOETAPA")]
        public long IDPVPedidoBloqueioEtapa { get; set; }
        [Column("BLO")]
        public string Blo { get; set; }
        [Column("DATAHORA")]
        public DateTime DataHora { get; set; }
        [Column("IDPVPEDIDO")]
        public long? IDPVPedido { get; set; }
        [Column("IDREGRAETAPA")]
        public long? IDRegraEtapa { get; set; }
        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }
        [Column("SITUACAO")]
        public int? Situacao { get; set; }
    }
}
