
/*
 * Maps one diet configuration row through sqlite-net: a product with an optional dosage, tied
 * through nullable ids to an animal category and to IndiceProdutSilagem, IndiceProdutLeite and
 * IndiceProdutPastagem rows. Any of those links may be absent.
 */
namespace com.pelnedex.crm.domain.rebanholeiteiro
{
    public class ConfDietaRebanhoLeiteiro
    {        
        [SQLite.Column("CODIGO")]
        public int Codigo { get; set; }
        /// <summary>
        /// The primary key is -1 on a new instance; Codigo above is a separate int and is not the
        /// key.
        /// </summary>
        [SQLite.PrimaryKey]
        [SQLite.Column("IDCONFDIETAREBANHOLEITEIRO")]
        public long IDConfDietaRebanhoLeiteiro { get; set; } = -1L;
        [SQLite.Column("IDCATEGORIAANIMAL")]
        public long? IDCategoriaAnimal { get; set; }
        [SQLite.Column("IDINDICEPRODUTSILAGEM")]
        public long? IDIndiceProdutSilagem { get; set; }
        [SQLite.Column("SILAGEM")]
        public decimal? Silagem { get; set; }
        [SQLite.Column("IDINDICEPRODUTLEITE")]
        public long? IDIndiceProdutLeite { get; set; }
        [SQLite.Column("IDINDICEPRODUTPASTAGEM")]
        public long? IDIndiceProdutPastagem { get; set; }
        /// <summary>
        /// Unlike the nullable links, the product id is never null and defaults to 0. Its
        /// description is stored beside it in Descricao_Produto.
        /// </summary>
        [SQLite.Column("IDPRODUTO")]
        public long IDProduto { get; set; }
        [SQLite.Column("DESCRICAO_PRODUTO")]
        public string Descricao_Produto { get; set; }
        [SQLite.Column("DOSAGEM")]
        public decimal? Dosagem { get; set; }
    }
}
