using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ATIVIDADESSERVICOPOSTODETRABALHO")]
    public class AtividadesServicoPostoDeTrabalho : SyncEntity
    {
        [Key] [Column("IDATIVIDADESSERVICOPOSTODETRABALHO")]
        public long IDAtividadesServicoPostoDeTrabalho { get; set; }
    }
}
