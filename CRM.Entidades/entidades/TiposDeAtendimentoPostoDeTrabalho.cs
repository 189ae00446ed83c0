using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TIPOSDEATENDIMENTOPOSTODETRABALHO")]
    public class TiposDeAtendimentoPostoDeTrabalho : SyncEntity
    {
        [Key] [Column("IDTIPOSDEATENDIMENTOPOSTODETRABALHO")]
        public long IDTiposDeAtendimentoPostoDeTrabalho { get; set; }
    }
}
