using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONTROLEATUALIZACAOINTEGRACAO")]
    public class ControleAtualizacaoIntegracao : SyncEntity
    {
        [Key] [Column("IDCONTROLEATUALIZACAOINTEGRACAO")]
        public long IDControleAtualizacaoIntegracao { get; set; }
    }
}
