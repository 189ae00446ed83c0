using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("DESPESA")]
    public class Despesa : SyncEntity
    {
        [Key] [Column("IDDESPESA")]
        public long IDDespesa { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("IDDESPESASUPERIOR")]
        public long? Iddespesasuperior { get; set; }
        [Column("OBRIGARANEXOS")]
        public int? ObrigarAnexos { get; set; }
        [Column("QUANTIDADEMINIMAIMAGEM", TypeName = "NUMERIC")]
        public decimal? QuantidadeMinimaImagem { get; set; }
        [Column("OBRIGAROBSERVACAO")]
        public bool? ObrigarObservacao { get; set; }
        [Column("OBRIGARDOCUMENTO")]
        public bool? ObrigarDocumento { get; set; }
        [Column("OBRIGARFORNECEDOR")]
        public bool? ObrigarFornecedor { get; set; }
        [Column("OBRIGARKMATUAL")]
        public bool? ObrigarKmAtual { get; set; }
        [Column("QUANTIDADEMINIMAOBSERVACAO")]
        public int? QuantidadeMinimaObservacao { get; set; }
    }
}
