using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPOMAPEAMENTODADOSFINALIDADEBASELEGAL")]
    public class CampoMapeamentoDadosFinalidadeBaseLegal : SyncEntity
    {
        [Key] [Column("IDCAMPOMAPEAMENTODADOSFINALIDADEBASELEGAL")]
        public long IDCampoMapeamentoDadosFinalidadeBaseLegal { get; set; }
        [Column("IDCAMPOMAPEAMENTODADOS")]
        public long? IDCampoMapeamentoDados { get; set; }
        [Column("IDFINALIDADE")]
        public long? IDFinalidade { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
