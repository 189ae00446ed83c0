using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORESCOAMENTODEPRODUTO")]
    public class ConfiguradorEscoamentoDeProduto : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORESCOAMENTODEPRODUTO")]
        public long IDConfiguradorEscoamentoDeProduto { get; set; }
        [Column("CONSIDERARQUANTIDADEFRACAO")]
        public bool ConsiderarQuantidadeFracao { get; set; }
        [Column("FORMADELANCAMENTO")]
        public string FormaDeLancamento { get; set; }
        [Column("INFORMACOSTUMERSHARE")]
        public bool InformaCostumerShare { get; set; }
        [Column("INFORMAPROPRIEDADE")]
        public bool InformaPropriedade { get; set; }
    }
}
