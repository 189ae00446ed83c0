using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FORMULADOR_FORMULA")]
    public class Formulador_Formula : SyncEntity
    {
        [Key] [Column("IDFORMULADOR_FORMULA")]
        public long IDFormulador_Formula { get; set; }
        [Column("CODIFICACAO")]
        public string Codificacao { get; set; }
        [Column("CUSTOTOTAL")]
        public decimal? CustoTotal { get; set; }
        [Column("FRETE")]
        public string Frete { get; set; }
        [Column("FRETEDESCONTADO")]
        public string FreteDescontado { get; set; }
        [Column("FRETEJUSTIFICATIVA")]
        public string Fretejustificativa { get; set; }
        [Column("FRETENEGOCIADO")]
        public string Fretenegociado { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDFORMULADOR")]
        public long? IDFormulador { get; set; }
        [Column("IDPVTABELAPRECO")]
        public long? IDPVTabelaPreco { get; set; }
        [Column("IDCODIFICACAO")]
        public long? Idcodificacao { get; set; }
        [Column("PESO")]
        public decimal? Peso { get; set; }
        [Column("SELECIONADA", TypeName = "INTEGER")]
        public string Selecionada { get; set; }
        [Column("VALOR")]
        public decimal? Valor { get; set; }
        [Column("VALORFINAL")]
        public decimal? ValorFinal { get; set; }
        [Column("VALOREMBALAGEM")]
        public decimal? Valorembalagem { get; set; }
        /// <summary>The formula's position among its branch's formulas in a solver result.</summary>
        [NotMapped]
        public int Index { get; set; }
        /// <summary>The formula's total cost a ton in a solver result.</summary>
        [NotMapped]
        public decimal? ValorTotal { get; set; }
    }
}
