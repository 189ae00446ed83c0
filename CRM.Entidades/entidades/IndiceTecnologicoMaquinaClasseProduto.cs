using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("INDICETECNOLOGICOMAQUINACLASSEPRODUTO")]
    public class IndiceTecnologicoMaquinaClasseProduto : SyncEntity
    {
        [Key] [Column("IDINDICETECNOLOGICOMAQUINACLASSEPRODUTO")]
        public long IDIndiceTecnologicoMaquinaClasseProduto { get; set; }
        [Column("IDCLASSEDEPRODUTO")]
        public long? IDClasseDeProduto { get; set; }
        [Column("IDINDICETECNOLOGICOMAQUINA")]
        public long? IdIndiceTecnologicoMaquina { get; set; }
    }
}
