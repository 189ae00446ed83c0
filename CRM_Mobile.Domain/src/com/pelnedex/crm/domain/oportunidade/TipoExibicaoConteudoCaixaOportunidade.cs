using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    /// <summary>
    /// Which field the opportunity card shows in its title and two lines.
    /// </summary>
    public class TipoExibicaoConteudoCaixaOportunidade
    {
        [PrimaryKey, Column("IDTIPOEXIBICAOCONTEUDOCAIXAOPORTUNIDADE")]
        public long IDTipoExibicaoConteudoCaixaOportunidade { get; set; }

        [Column("IDTITULO")]
        public int? IDTitulo { get; set; }

        [Column("IDPRIMEIRALINHA")]
        public int? IDPrimeiraLinha { get; set; }

        [Column("IDSEGUNDALINHA")]
        public int? IDSegundaLinha { get; set; }
    }
}
