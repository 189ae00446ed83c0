using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FECHAMENTOSAFRAMENSAGEM")]
    public class FechamentoSafraMensagem : SyncEntity
    {
        [Key] [Column("IDFECHAMENTOSAFRAMENSAGEM")]
        public long IDFechamentoSafraMensagem { get; set; }
    }
}
