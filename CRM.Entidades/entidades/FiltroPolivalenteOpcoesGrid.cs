using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FILTROPOLIVALENTEOPCOESGRID")]
    public class FiltroPolivalenteOpcoesGrid : SyncEntity
    {
        [Key] [Column("IDFILTROPOLIVALENTEOPCOESGRID")]
        public long IDFiltroPolivalenteOpcoesGrid { get; set; }
    }
}
