using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPOFUNCIONALIDADE")]
    public class CampoFuncionalidade : SyncEntity
    {
        [Key] [Column("IDCAMPOFUNCIONALIDADE")]
        public long IDCampoFuncionalidade { get; set; }
        [Column("CAMPO")]
        public string Campo { get; set; }
        [Column("CF")]
        public string Cf { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
