/*
 * Maps package rows read through SQLite to Column-named properties, most of them nullable so
 * absent or NULL values stay null. The nested PacoteAux has the shape of a flat row whose columns
 * carry prefixes such as PNT_, PI_ and IP_. Several of its column names (SAFRA_DESCRICAO,
 * INDEXADOR_DESCRICAO, INDEXADOR_SIGLA, PNT_VALORINDEXADOR, PLANODEINSUMO_AREA) also appear on
 * Pacote itself.
 */
using SQLite;

namespace com.pelnedex.crm.domain.pacote
{
    public class Pacote
    {
        public class PacoteAux
        {
            [Column("PNT_IDPOTENCIALNIVELTECNOLOGICO")]
            public long? PNT_IDPOTENCIALNIVELTECNOLOGICO { get; set; }

            [Column("PNT_NOME")]
            public string PNT_NOME { get; set; }

            [Column("PNT_VALOR")]
            public decimal? PNT_VALOR { get; set; }

            [Column("PNT_VALOREMDOLAR")]
            public decimal? PNT_VALOREMDOLAR { get; set; }

            [Column("SAFRA_DESCRICAO")]
            public string SAFRA_DESCRICAO { get; set; }

            [Column("IP_NUMERODEUNIDADESDOPRODUTO")]
            public decimal? IP_NUMERODEUNIDADESDOPRODUTO { get; set; }

            [Column("PI_PRECO")]
            public decimal? PI_PRECO { get; set; }

            [Column("PI_VALOREMDOLAR")]
            public decimal? PI_VALOREMDOLAR { get; set; }

            [Column("VALORINDEXADOR")]
            public decimal? VALORINDEXADOR { get; set; }

            [Column("PNT_VALORINDEXADOR")]
            public decimal? PNT_VALORINDEXADOR { get; set; }

            [Column("PLANODEINSUMO_AREA")]
            public decimal? PLANODEINSUMO_AREA { get; set; }

            [Column("INDEXADOR_DESCRICAO")]
            public string INDEXADOR_DESCRICAO { get; set; }

            [Column("UM_SIGLA")]
            public string UM_SIGLA { get; set; }

            [Column("INDEXADOR_SIGLA")]
            public string INDEXADOR_SIGLA { get; set; }

            [Column("PNT_VALORMINIMO")]
            public decimal? PNT_VALORMINIMO { get; set; }

            /// <summary>
            /// IDINSUMOPLANEJADO and PNT_VOLUMETON are the only non-nullable numbers in PacoteAux,
            /// so an instance never filled from a row reports 0 for them rather than null.
            /// </summary>
            [Column("IDINSUMOPLANEJADO")]
            public long IDINSUMOPLANEJADO { get; set; }

            [Column("PNT_VOLUMETON")]
            public decimal PNT_VOLUMETON { get; set; }
        }

        /// <summary>
        /// Nullable, so a package without an id stays null instead of 0.
        /// </summary>
        [Column("IDPACOTE")]
        public long? idPacote { get; set; }

        [Column("NOME")]
        public string nome { get; set; }

        [Column("DESCRICAO")]
        public string descricao { get; set; }

        [Column("SAFRA_DESCRICAO")]
        public string safra_descricao { get; set; }

        [Column("VALOR")]
        public decimal? valor { get; set; }

        [Column("VALOREMDOLAR")]
        public decimal? valorEmDolar { get; set; }

        /// <summary>
        /// Property and column names differ here and further down (PRODUTIVIDADEESPERADA,
        /// TIPOPACOTE, CUSTO_TOTAL_POR_INDEXADOR and others), so search queries by the column name,
        /// not the property name.
        /// </summary>
        [Column("PRODUTIVIDADEESPERADA")]
        public decimal? produtividade { get; set; }

        [Column("TIPOPACOTE")]
        public string tipo { get; set; }

        /// <summary>
        /// Non-nullable, so it reads 0 when no value was set.
        /// </summary>
        [Column("VOLUMETON")]
        public decimal volumeTON { get; set; }

        [Column("INDEXADOR_DESCRICAO")]
        public string indexador_descricao { get; set; }

        /// <summary>
        /// Bound to PNT_VALORINDEXADOR, the same column name PacoteAux uses, so a query aliasing
        /// that name can fill either type.
        /// </summary>
        [Column("PNT_VALORINDEXADOR")]
        public decimal? indexador_valor { get; set; }

        [Column("INDEXADOR_SIGLA")]
        public string indexador_sigla { get; set; }

        /// <summary>
        /// Bound to UMA_SIGLA while PacoteAux reads UM_SIGLA, so a query must alias its column to
        /// the exact name used by the type it loads.
        /// </summary>
        [Column("UMA_SIGLA")]
        public string uma_sigla { get; set; }

        [Column("IDNIVELTECNOLOGICO")]
        public long? idNivelTecnologico { get; set; }

        [Column("VALORMINIMO")]
        public decimal? valorMinimo { get; set; }

        [Column("IDPOTENCIALNIVELTECNOLOGICO")]
        public long? idPotencialNivelTecnologico { get; set; }

        [Column("INSUMOPLANEJADO_VALOR")]
        public decimal? insumoPlanejado_valor { get; set; }

        [Column("INSUMOPLANEJADO_VALOREMDOLAR")]
        public decimal? insumoPlanejado_valorEmDolar { get; set; }

        [Column("PLANODEINSUMO_AREA")]
        public decimal? planoDeInsumo_area { get; set; }

        [Column("CUSTO_TOTAL_POR_INDEXADOR")]
        public decimal? valorTotal_por_indexador { get; set; }

        [Column("CUSTO_TOTAL_POR_INDEXADOR_POR_AREA")]
        public decimal? valorTotal_por_indexador_por_area { get; set; }

        [Column("IDPARCEIRO")]
        public long? idParceiro { get; set; }

        /// <summary>
        /// Shows the package by its description rather than its name, and returns null when
        /// descricao is unset.
        /// </summary>
        public override string ToString()
        {
            return descricao;
        }
    }
}
