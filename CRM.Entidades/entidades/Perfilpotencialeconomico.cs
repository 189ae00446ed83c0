using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PERFILPOTENCIALECONOMICO")]
    public class Perfilpotencialeconomico : SyncEntity
    {
        [Key] [Column("IDPERFILPOTENCIALECONOMICO")]
        public long IDPerfilPotencialEconomico { get; set; }
        [Column("COR")]
        public string Cor { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("SIGLA")]
        public string Sigla { get; set; }
    }
}
