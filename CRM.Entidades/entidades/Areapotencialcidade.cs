using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AREAPOTENCIALCIDADE")]
    public class Areapotencialcidade : SyncEntity
    {
        [Key] [Column("IDAREAPOTENCIALCIDADE")]
        public long IDAreapotencialcidade { get; set; }
        [Column("ANOAREAIBGE")]
        public decimal? Anoareaibge { get; set; }
        [Column("IDCIDADE")]
        public long? IDCidade { get; set; }
        [Column("IDNIVELTECNOLOGICO")]
        public long? IDNivelTecnologico { get; set; }
        [Column("IDSAFRA")]
        public long? IDSafra { get; set; }
    }
}
