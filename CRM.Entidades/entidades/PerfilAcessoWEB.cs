using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PERFILACESSOWEB")]
    public class PerfilAcessoWEB : SyncEntity
    {
        [Key] [Column("IDPERFILACESSOWEB")]
        public long IDPerfilAcessoWEB { get; set; }
        [Column("AMBIENTE")]
        public string Ambiente { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("FORMANAGER")]
        public string Formanager { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("PAW")]
        public string Paw { get; set; }
    }
}
