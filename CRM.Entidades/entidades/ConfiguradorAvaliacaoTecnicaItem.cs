using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORAVALIACAOTECNICAITEM")]
    public class ConfiguradorAvaliacaoTecnicaItem : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORAVALIACAOTECNICAITEM")]
        public long IDConfiguradorAvaliacaoTecnicaItem { get; set; }
        [Column("IDCONFIGURADORAVALIACAO")]
        public long IDConfiguradorAvaliacao { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
    }
}
