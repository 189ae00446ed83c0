using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCLASSIFICACAODEPARCEIRO")]
    public class ConfiguradorClassificacaoDeParceiro : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCLASSIFICACAODEPARCEIRO")]
        public long IDConfiguradorClassificacaoDeParceiro { get; set; }
        [Column("EXIGIRCONFIGURACAOPRINCIPAL")]
        public int? ExigirConfiguracaoPrincipal { get; set; }
        /// <summary>The main-classification requirement as a selector entry (key 2: a main one is required).</summary>
        [NotMapped]
        public EntidadeGenerica ExigirConfiguracaoPrincipalSeletor => new EntidadeGenerica { ChaveInt = ExigirConfiguracaoPrincipal ?? 0, Chave = ExigirConfiguracaoPrincipal ?? 0 };
    }
}
