using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CATEGORIACREDITO")]
    public class CategoriaCredito : SyncEntity
    {
        [Key] [Column("IDCATEGORIACREDITO")]
        public long IDCategoriaCredito { get; set; }
        [Column("ALTERARVALOR")]
        public bool? AlterarValor { get; set; }
        [Column("ATIVO")]
        public bool Ativo { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("DIASVALIDADE")]
        public int DiasValidade { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("OBRIGARVALIDADE")]
        public bool? ObrigarValidade { get; set; }
        [Column("OBRIGARVIGENCIA")]
        public bool? ObrigarVigencia { get; set; }
        [Column("ORIGEMCATEGORIA")]
        public string OrigemCategoria { get; set; }
        [Column("TIPOINTEGRACAO")]
        public int TipoIntegracao { get; set; }
    }
}
