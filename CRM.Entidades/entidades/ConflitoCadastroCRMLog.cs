using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFLITOCADASTROCRMLOG")]
    public class ConflitoCadastroCRMLog : SyncEntity
    {
        [Key] [Column("IDCONFLITOCADASTROCRMLOG")]
        public long IDConflitoCadastroCRMLog { get; set; }
    }
}
