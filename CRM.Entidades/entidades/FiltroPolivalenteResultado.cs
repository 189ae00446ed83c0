using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FILTROPOLIVALENTERESULTADO")]
    public class FiltroPolivalenteResultado : SyncEntity
    {
        [Key] [Column("IDFILTROPOLIVALENTERESULTADO")]
        public long IDFiltroPolivalenteResultado { get; set; }
        [Column("DATAAPLICACAO")]
        public DateTime? DataAplicacao { get; set; }
        [Column("IDFILTROPOLIVALENTE")]
        public long? IDFiltroPolivalente { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
    }
}
