using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPOMAPEAMENTODADOS")]
    public class CampoMapeamentoDados : SyncEntity
    {
        [Key] [Column("IDCAMPOMAPEAMENTODADOS")]
        public long IDCampoMapeamentoDados { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
