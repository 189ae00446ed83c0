/*
 * Maps a SQLite result row into a record through sqlite-net Column attributes. The record holds
 * ids, a name, the expected productivity and a set of monetary and volume figures. Every figure
 * except volumeTON is a nullable decimal, so a NULL column stays null and can be told apart from
 * zero.
 */
using SQLite;

namespace com.pelnedex.crm.domain.potencialniveltecnologico
{
    public class PotencialNivelTecnologico
    {
        [Column("IDPOTENCIALNIVELTECNOLOGICO")]
        public long idPotencialNivelTecnologico { get; set; }

        [Column("VALOR")]
        public decimal? valor { get; set; }

        [Column("PRODUTIVIDADEESPERADA")]
        public string produtividadeEsperada { get; set; }

        /// <summary>
        /// The blank line below does not detach the attribute; it still applies to nome, as on
        /// IDPARCEIRO.
        /// </summary>
        [Column("NOME")]

        public string nome { get; set; }

        [Column("IDPARCEIRO")]

        public long idParceiro { get; set; }

        [Column("VALOREMDOLAR")]
        public decimal? valorEmDolar{ get; set; }

        [Column("VALORINDEXADOR")]
        public decimal? valorIndexador { get; set; }

        [Column("VALORMINIMO")]
        public decimal? valorMinimo { get; set; }

        /// <summary>
        /// Non-nullable, unlike the other figures, so an instance never given a value reads 0
        /// rather than null.
        /// </summary>
        [Column("VOLUMETON")]
        public decimal volumeTON { get; set; }

        [Column("SAFRA_DESCRICAO")]
        public decimal? safraDescricao { get; set; }

        [Column("UMA_SIGLA")]
        public decimal? unidadeDeMedidaSigla { get; set; }

        [Column("INDEXADOR_DESCRICAO")]
        public decimal? indexadorDescricao { get; set; }

        [Column("INDEXADOR_SIGLA")]
        public decimal? indexadorSigla { get; set; }
    }
}
