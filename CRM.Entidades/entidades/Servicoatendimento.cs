using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SERVICOATENDIMENTO")]
    public class Servicoatendimento : SyncEntity
    {
        [Key] [Column("IDSERVICOATENDIMENTO")]
        public long idservicoatendimento { get; set; }
        [Column("IDATENDIMENTO")]
        public long? IDAtendimento { get; set; }
        [Column("IDCLASSEDESERVICO")]
        public long? IDClasseDeServico { get; set; }
        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }
        [Column("IDOPORTUNIDADE")]
        public long? IDOportunidade { get; set; }
        [Column("IDPROPRIEDADE")]
        public long? IDPropriedade { get; set; }
        [Column("IDVINCULOIMOBILIARIO")]
        public long? IDVinculoImobiliario { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("PARACOBRANCA")]
        public int? ParaCobranca { get; set; }
        [Column("QUANTIDADEEXECUTADOS")]
        public decimal? QuantidadeExecutados { get; set; }
        [Column("QUILOMETRAGEM")]
        public decimal? Quilometragem { get; set; }
        [Column("SA")]
        public string Sa { get; set; }
        [NotMapped]
        public Safra SafraEntidadde { get; set; }
        [Column("TEMPO")]
        public string Tempo { get; set; }
        [Column("IDSAFRA")]
        public long? idsafra { get; set; }
        [Column("IDSERVICO")]
        public long idservico { get; set; }
    }
}
