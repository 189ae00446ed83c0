using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    /// <summary>
    /// Equipment application chosen for a product of an opportunity.
    /// </summary>
    public class OportunidadeProdutoAplicacaoEquipamento
    {
        [PrimaryKey, Column("IDOPORTUNIDADE_PRODUTO_APLICACAOEQUIPAMENTO")]
        public long IDOportunidadeProdutoAplicacaoEquipamento { get; set; }

        [Column("IDOPORTUNIDADE_PRODUTO")]
        public long? IDOportunidadeProduto { get; set; }

        [Column("IDAPLICACAOEQUIPAMENTO")]
        public long? IDAplicacaoEquipamento { get; set; }

        [Column("APLICACAOEQUIPAMENTO")]
        public string AplicacaoEquipamento { get; set; }
    }
}
