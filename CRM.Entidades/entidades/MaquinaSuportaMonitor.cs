using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("MAQUINASUPORTAMONITOR")]
    public class MaquinaSuportaMonitor : SyncEntity
    {
        [Key] [Column("IDMAQUINASUPORTAMONITOR")]
        public long IDMaquinaSuportaMonitor { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("IDMAQUINA")]
        public long? IDMaquina { get; set; }
        [Column("IDPRODUTOMONITOR")]
        public long? IDProdutoMonitor { get; set; }
        [Column("IDPRODUTOSUPORTAMONITOR")]
        public long? IDProdutoSuportaMonitor { get; set; }
    }
}
