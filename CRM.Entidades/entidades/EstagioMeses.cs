using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ESTAGIOMESES")]
    public class EstagioMeses : SyncEntity
    {
        [Key] [Column("IDESTAGIOMESES")]
        public long IDEstagioMeses { get; set; }
        [Column("IDESTAGIO")]
        public long? IDEstagio { get; set; }
        [Column("MES")]
        public string Mes { get; set; }
    }
}
