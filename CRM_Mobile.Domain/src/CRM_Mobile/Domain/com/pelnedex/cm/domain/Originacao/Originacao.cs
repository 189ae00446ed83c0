/*
 * Maps one row to sqlite-net columns keyed by IDORIGINACAO, plus a DescricaoSilo text and three
 * change flags that carry no Column attribute.
 */
using SQLite;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.Originacao
{
    public class Originacao
    {
        [PrimaryKey, Column("IDORIGINACAO")]
        public long IDOriginacao { get; set; }

        [Column("IDPLANODEINSUMO")]
        public long IDPlanoInsumo { get; set; }

        [Column("IDSILO")]
        public long IDSilo { get; set; }

        public string DescricaoSilo { get; set; }

        [Column("PERCENTUALAENTREGAR")]
        public decimal PercentualaEntregar { get; set; }

        [Column("QUANTIDADEAENTREGAR")]
        public decimal QuantidadeaEntregar { get; set; }

        /// <summary>
        /// novo, excluido and alterado have neither a Column nor an Ignore attribute, so sqlite-net
        /// maps them under their property names.
        /// </summary>
        public bool novo { get; set; }
        public bool excluido { get; set; }
        public bool alterado { get; set; }
    }
}
