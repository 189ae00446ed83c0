using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PARAMETROFILIAL")]
    public class Parametrofilial : SyncEntity
    {
        [Key] [Column("IDPARAMETROFILIAL")]
        public long idparametrofilial { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDPARAMETRO")]
        public long? IDParametro { get; set; }
        [Column("VALOR")]
        public string Valor { get; set; }
    }
}
