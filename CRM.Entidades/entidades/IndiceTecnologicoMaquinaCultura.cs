using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("INDICETECNOLOGICOMAQUINACULTURA")]
    public class IndiceTecnologicoMaquinaCultura : SyncEntity
    {
        [Key] [Column("IDINDICETECNOLOGICOMAQUINACULTURA")]
        public long IDIndiceTecnologicoMaquinaCultura { get; set; }
        [Column("IDCULTURA")]
        public long? IDCultura { get; set; }
        [Column("IDINDICETECNOLOGICOMAQUINA")]
        public long? IdIndiceTecnologicoMaquina { get; set; }
    }
}
