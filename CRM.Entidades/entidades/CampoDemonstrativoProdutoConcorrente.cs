using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPODEMONSTRATIVOPRODUTOCONCORRENTE")]
    public class CampoDemonstrativoProdutoConcorrente : SyncEntity
    {
        [Key] [Column("IDCAMPODEMONSTRATIVOPRODUTOCONCORRENTE")]
        public long IDCampoDemonstrativoProdutoConcorrente { get; set; }
        [NotMapped]
        public decimal? Area { get; set; }
        [Column("AREAPROPRIEDADE")]
        public decimal? AreaPropriedade { get; set; }
        public CampoDemonstrativoProdutoConcorrente CloneEntity()
        {
            return (CampoDemonstrativoProdutoConcorrente)MemberwiseClone();
        }

        [NotMapped]
        public string DESCRICAO_REGISTRANTE { get; set; }
        [NotMapped]
        public DateTime DataHoraAlteracao { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [NotMapped]
        public decimal? Dose { get; set; }
        [Column("IDCAMPODEMONSTRATIVO")]
        public long IDCampoDemonstrativo { get; set; }
        [Column("IDESTAGIO")]
        public long IDEstagio { get; set; }
        [NotMapped]
        public long? IDProduto { get; set; }
        [Column("IDREGISTRANTE")]
        public long? IDRegistrante { get; set; }
        [NotMapped]
        public long? IDUnidadeDeMedida { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [NotMapped]
        public List<Estagio> ListEstagio { get; set; }
        [NotMapped]
        public decimal? NumeroAplicacao { get; set; }
        [NotMapped]
        public string Observacao { get; set; }
        [NotMapped]
        public string Produto { get; set; }
        [NotMapped]
        public Produto ProdutoEntidade { get; set; }
        [NotMapped]
        public decimal? Quantidade { get; set; }
        [NotMapped]
        public Registrante RegistranteEntidade { get; set; }
        [NotMapped]
        public UnidadeDeMedida UnidadeDeMedidaEntidade { get; set; }
        [NotMapped]
        public decimal? ValorTotal { get; set; }
        [Column("VALORTOTALPORHA")]
        public decimal? ValorTotalPorHA { get; set; }
    }
}
