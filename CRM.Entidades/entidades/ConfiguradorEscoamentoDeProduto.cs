using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORESCOAMENTODEPRODUTO")]
    public class ConfiguradorEscoamentoDeProduto : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORESCOAMENTODEPRODUTO")]
        public long IDConfiguradorEscoamentoDeProduto { get; set; }
        [Column("CONSIDERARQUANTIDADEFRACAO")]
        public SimNaoEnum ConsiderarQuantidadeFracao { get; set; }
        [Column("FORMADELANCAMENTO")]
        public ConfiguradorEscoamentoFormaDeLancamento FormaDeLancamento { get; set; }
        [Column("INFORMACOSTUMERSHARE")]
        public ConfiguradorEscoamentoCostumerShare InformaCostumerShare { get; set; }
        [Column("INFORMAPROPRIEDADE")]
        public ConfiguradorEscoamentoPropriedade InformaPropriedade { get; set; }
    }
}
