using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("METAPORINDICADORFILIAL")]
    public class MetaPorIndicadorFilial : SyncEntity
    {
        [Key] [Column("IDMETAPORINDICADORFILIAL")]
        public long IDMetaPorIndicadorFilial { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDMETAPORINDICADOR")]
        public long? IDMetaPorIndicador { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("MIF")]
        public string Mif { get; set; }
    }
}
