using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("REGRAETAPAFAIXACLASSEDEPRODUTO")]
    public class RegraEtapaFaixaClasseDeProduto : SyncEntity
    {
        [Key] [Column("IDREGRAETAPAFAIXACLASSEDEPRODUTO")]
        public long IDRegraEtapaFaixaClasseDeProduto { get; set; }
    }
}
