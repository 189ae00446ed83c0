using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("EVENTOFINANCEIROREQUISICAOPRODUTO")]
    public class EventoFinanceiroRequisicaoProduto : SyncEntity
    {
        [Key] [Column("IDEVENTOFINANCEIROREQUISICAOPRODUTO")]
        public long IDEventoFinanceiroRequisicaoProduto { get; set; }
    }
}
