using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAREGRADESCONTO")]
    public class CampanhaRegraDesconto : SyncEntity
    {
        [Key] [Column("IDCAMPANHAREGRADESCONTO")]
        public long IDCampanhaRegraDesconto { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDCAMPANHA")]
        public long? IDCampanha { get; set; }
    }
}
