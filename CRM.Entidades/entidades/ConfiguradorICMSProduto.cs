using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORICMSPRODUTO")]
    public class ConfiguradorICMSProduto : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORICMSPRODUTO")]
        public long IDConfiguradorICMSProduto { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("IDCONFIGURADORICMS")]
        public long? IDConfiguradorICMS { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("TIPOCONTRIBUINTE")]
        public int? TipoContribuinte { get; set; }
    }
}
