using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SAFRALANCAMENTOPOTENCIALCLIENTE")]
    public class SafraLancamentoPotencialCliente : SyncEntity
    {
        [Key] [Column("IDSAFRALANCAMENTOPOTENCIALCLIENTE")]
        public long IDSafraLancamentoPotencialCliente { get; set; }
        [Column("AREACULTIVAVEL")]
        public decimal? AreaCultivavel { get; set; }
        [Column("IDCLIENTELANCAMENTOPOTENCIALCLIENTE")]
        public long? IDClienteLancamentoPotencialCliente { get; set; }
        [Column("IDSAFRA")]
        public long? IDSafra { get; set; }
    }
}
