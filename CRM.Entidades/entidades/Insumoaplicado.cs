using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("INSUMOAPLICADO")]
    public class Insumoaplicado : SyncEntity
    {
        [Key] [Column("IDINSUMOAPLICADO")]
        public long IDInsumoaplicado { get; set; }
        [Column("DATAAPLICACAO")]
        public DateTime? DataAplicacao { get; set; }
        [Column("IDATENDIMENTO")]
        public long? IDAtendimento { get; set; }
        [Column("IDINSUMOPLANEJADO")]
        public long? IDInsumoPlanejado { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("IDRECOMENDACAO")]
        public long? IDRecomendacao { get; set; }
        [Column("IDSAFRA")]
        public long? IDSafra { get; set; }
        [Column("IDTALHAO")]
        public long? IDTalhao { get; set; }
        [Column("IDUNIDADEDEMEDIDA")]
        public long? IDUnidadeDeMedida { get; set; }
        [Column("IDVINCULOIMOBILIARIO")]
        public long? IDVinculoImobiliario { get; set; }
        [Column("IDUNIDADEDEMEDIDAAREA")]
        public long? Idunidadedemedidaarea { get; set; }
        [Column("NUMERODEUNIDADESDOPRODUTO")]
        public decimal? Numerodeunidadesdoproduto { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("QUANTIDADE")]
        public decimal? Quantidade { get; set; }
        [Column("QUANTIDADETOTAL")]
        public decimal? QuantidadeTotal { get; set; }
        [Column("VALOR")]
        public decimal? Valor { get; set; }
    }
}
