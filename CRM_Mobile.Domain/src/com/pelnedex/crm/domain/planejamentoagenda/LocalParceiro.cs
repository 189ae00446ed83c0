using System;
using SQLite;

namespace com.pelnedex.crm.domain.planejamentoagenda
{
    /// <summary>
    /// Customer location row for visit planning, keyed by IDParceiro alone, so the table holds one
    /// location per customer and a second insert with the same IDParceiro conflicts.
    /// </summary>
    public class LocalParceiro
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public LocalParceiro()
        {
        }

        /// <summary>
        /// Get or Set IDParceiro.
        /// </summary>
        [PrimaryKey, Column("IDPARCEIRO")]
        public long IDParceiro { get; set; }
        /// <summary>
        /// Get or Set Parceiro.
        /// </summary>
        [Column("NOME")]
        public string Parceiro { get; set; }
        /// <summary>
        /// Get or Set IDLocal.
        /// </summary>
        [Column("IDLOCAL")]
        public long IDLocal { get; set; }
        /// <summary>
        /// Get or Set Local.
        /// </summary>
        [Column("DESCRICAO_LOCAL")]
        public string Local { get; set; }
        /// <summary>
        /// Get or Set Endereco.
        /// </summary>
        [Column("ENDERECO")]
        public string Endereco { get; set; }
        /// <summary>
        /// Get or Set Cidade.
        /// </summary>
        [Column("CIDADE")]
        public decimal Cidade { get; set; }
        /// <summary>
        /// Get or Set Segmento.
        /// </summary>
        [Column("SEGMENTO")]
        public string Segmento { get; set; }
        /// <summary>
        /// Get or Set UltimoAtendimento.
        /// </summary>
        [Column("ULTIMOATENDIMENTO")]
        public DateTime? UltimoAtendimento { get; set; }
        /// <summary>
        /// Get or Set NumAgendas.
        /// </summary>
        [Column("NUM_AGENDAS")]
        public int? NumAgendas { get; set; }
        /// <summary>
        /// Get or Set NumPendente.
        /// </summary>
        [Column("NUM_PENDENTE")]
        public int? NumPendente { get; set; }
        /// <summary>
        /// Get or Set DPV.
        /// </summary>
        [Column("DPV")]
        public int? DPV { get; set; }
        /// <summary>
        /// Get or Set ProximaAgenda.
        /// </summary>
        [Column("PROXIMAAGENDA")]
        public DateTime? ProximaAgenda { get; set; }

        /// <summary>
        /// Check, Update and IDOportunidade have no Column attribute, but SQLite-net maps every
        /// public property by default, so they still become columns named after the property unless
        /// marked Ignore.
        /// </summary>
        public bool? Check { get; set; }

        /// <summary>
        /// Nullable, so false and unset stay distinct; code that reads it must treat null as its
        /// own case.
        /// </summary>
        public bool? Update { get; set; }

        /// <summary>
        /// Null means no opportunity is linked; any positive id is a reference the shown code does
        /// not check.
        /// </summary>
        public long? IDOportunidade { get; set; }

    }
}
