using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades.AppProdutor
{
    [Table("APPPRODUTORREGISTROATUALIZAR")]
    public class AppProdutorRegistroAtualizar : SyncEntity
    {
        [Key] [Column("IDAPPPRODUTORREGISTROATUALIZAR")]
        public long IDAppProdutorRegistroAtualizar { get; set; }
        [Column("CHAVEERPREGISTRO")]
        public string Chaveerpregistro { get; set; }
        [Column("NOMESERVICO")]
        public string NomeServico { get; set; }
    }
}
