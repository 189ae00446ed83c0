using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    /// <summary>
    /// Colour and icon of an opportunity card by its future and done activities.
    /// </summary>
    public class TipoFormatacaoCaixaOportunidade
    {
        [PrimaryKey, Column("IDTIPOFORMATACAOCAIXAOPORTUNIDADE")]
        public long IDTipoFormatacaoCaixaOportunidade { get; set; }

        [Column("COR")]
        public string Cor { get; set; }

        [Column("ICONE")]
        public string Icone { get; set; }

        [Column("IDATIVIDADEFUTURA")]
        public int? IDAtividadeFutura { get; set; }

        [Column("ATIVIDADEFUTURA")]
        public string AtividadeFutura { get; set; }

        [Column("IDATIVIDADEREALIZADA")]
        public int? IDAtividadeRealizada { get; set; }

        [Column("ATIVIDADEREALIZADA")]
        public string AtividadeRealizada { get; set; }

        [Ignore]
        public string Tipo { get; set; }
    }
}
