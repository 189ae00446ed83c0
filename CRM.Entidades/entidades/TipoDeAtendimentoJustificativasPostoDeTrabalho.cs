using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TIPODEATENDIMENTOJUSTIFICATIVASPOSTODETRABALHO")]
    public class TipoDeAtendimentoJustificativasPostoDeTrabalho : SyncEntity
    {
        [Key] [Column("IDTIPODEATENDIMENTOJUSTIFICATIVASPOSTODETRABALHO")]
        public long IDTipoDeAtendimentoJustificativasPostoDeTrabalho { get; set; }
    }
}
