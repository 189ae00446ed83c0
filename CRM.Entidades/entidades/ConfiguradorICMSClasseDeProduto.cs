using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORICMSCLASSEDEPRODUTO")]
    public class ConfiguradorICMSClasseDeProduto : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORICMSCLASSEDEPRODUTO")]
        public long IDConfiguradorICMSClasseDeProduto { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("IDCLASSEDEPRODUTO")]
        public long? IDClasseDeProduto { get; set; }
        [Column("IDCONFIGURADORICMS")]
        public long? IDConfiguradorICMS { get; set; }
        [Column("TIPOCONTRIBUINTE")]
        public int? TipoContribuinte { get; set; }
    }
}
