using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FILTROPOLIVALENTEFILTROSDADOSELETOR")]
    public class FiltroPolivalenteFiltrosDadoSeletor : SyncEntity
    {
        [Key] [Column("IDFILTROPOLIVALENTEFILTROSDADOSELETOR")]
        public long IDFiltroPolivalenteFiltrosDadoSeletor { get; set; }
        [Column("IDTABELAREFERENTE")]
        public long IDTabelaReferente { get; set; }
    }
}
