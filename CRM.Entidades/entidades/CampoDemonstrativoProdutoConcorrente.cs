using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPODEMONSTRATIVOPRODUTOCONCORRENTE")]
    public class CampoDemonstrativoProdutoConcorrente : SyncEntity
    {
        [Key] [Column("IDCAMPODEMONSTRATIVOPRODUTOCONCORRENTE")]
        public long IDCampoDemonstrativoProdutoConcorrente { get; set; }
        [Column("AREA")]
        public decimal? Area { get; set; }
        [Column("AREAPROPRIEDADE")]
        public decimal AreaPropriedade { get; set; }
        [Column("DESCRICAO_REGISTRANTE")]
        public string DESCRICAO_REGISTRANTE { get; set; }
        [Column("DATAHORAALTERACAO")]
        public DateTime DataHoraAlteracao { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DOSE")]
        public decimal? Dose { get; set; }
        [Column("IDCAMPODEMONSTRATIVO")]
        public long IDCampoDemonstrativo { get; set; }
        [Column("IDESTAGIO")]
        public long IDEstagio { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("IDREGISTRANTE")]
        public long? IDRegistrante { get; set; }
        [Column("IDUNIDADEDEMEDIDA")]
        public long? IDUnidadeDeMedida { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [NotMapped]
        public List<object> ListEstagio { get; set; }
        [Column("NUMEROAPLICACAO")]
        public decimal? NumeroAplicacao { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("PRODUTO")]
        public string Produto { get; set; }
        [NotMapped]
        public Produto ProdutoEntidade { get; set; }
        [Column("QUANTIDADE")]
        public decimal? Quantidade { get; set; }
        [NotMapped]
        public Registrante RegistranteEntidade { get; set; }
        [NotMapped]
        public UnidadeDeMedida UnidadeDeMedidaEntidade { get; set; }
        [Column("VALORTOTAL")]
        public decimal? ValorTotal { get; set; }
        [Column("VALORTOTALPORHA")]
        public decimal? ValorTotalPorHA { get; set; }
    }
}
