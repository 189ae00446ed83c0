/*
 * Maps one supplier entry of a partner, with optional class, safra and supplier-type ids, a
 * participation percentage and a validity period.
 */
using System;

using SQLite;

namespace com.pelnedex.crm.domain.parceirofornecedor
{
    public class ParceiroFornecedor
    {
        [Column("IDPARCEIROFORNECEDOR")]
        public long IDParceiroFornecedor { get; set; }

        [Column("IDFORNECEDOR")]
        public long IDFornecedor { get; set; }

        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Column("IDPARCEIRO")]
        public long IDParceiro { get; set; }

        [Column("IDCLASSEDEPRODUTO")]
        public long? IDClasseDeProduto { get; set; }

        /// <summary>
        /// Text beside IDClasseDeProduto; like Safra and TipoFornecedor, it has no Column attribute
        /// and is not tied to a named column.
        /// </summary>
        public string ClasseDeProduto { get; set; }

        [Column("PERCENTUALPARTICIPACAO")]
        public decimal? PercentualParticipacao { get; set; }

        /// <summary>
        /// Both ends of the period are nullable and stay null when unset.
        /// </summary>
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }

        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }

        /// <summary>
        /// Non-nullable, so an instance never set reads DateTime.MinValue.
        /// </summary>
        [Column("datacadastro")]
        public DateTime DataCadastro { get; set; }

        [Column("IDSAFRA")]
        public long? IDSafra { get; set; }

        public string Safra { get; set; }


        [Column("IDTIPOFORNECEDOR")]
        public long? IDTipoFornecedor { get; set; }

        public string TipoFornecedor { get; set; }

        /// <summary>
        /// Three flags without columns, all false by default.
        /// </summary>
        public bool novo { get; set; }
        public bool excluido { get; set; }
        public bool alterado { get; set; }
    }
}
