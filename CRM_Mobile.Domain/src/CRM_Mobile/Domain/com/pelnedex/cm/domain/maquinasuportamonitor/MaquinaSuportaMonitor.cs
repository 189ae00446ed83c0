/*
 * Maps to the table maquinasuportamonitor through explicit Column names, with a -1 key and Ativo
 * starting at 1; Monitor, AtivoSimNao and the change flags have no Column attribute.
 */
using SQLite;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.maquinasuportamonitor
{
    [Table("maquinasuportamonitor")]
    public class MaquinaSuportaMonitor
    {        
        /// <summary>
        /// No PrimaryKey attribute is set on this id, unlike the keyed classes elsewhere in the
        /// domain.
        /// </summary>
        [Column("IDMAQUINASUPORTAMONITOR")]
        public long IDMaquinaSuportaMonitor { get; set; } = -1;

        [Column("idmaquina")]
        public long IdMaquina { get; set; }

        [Column("idprodutomonitor")]
        public long IDProdutoMonitor { get; set; }

        [Column("ativo")]
        public int Ativo { get; set; } = 1;

        public string Monitor { get; set; }

        public string AtivoSimNao { get; set; }

        public bool novo { get; set; }
        public bool alterado { get; set; }
        public bool excluido { get; set; }
    }
}
