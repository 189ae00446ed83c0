/*
 * Mapped row tying a ControleSanitario to a branch for a validity period, with the descriptions of
 * both sides stored as text.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.controlesanitario
{
    public class ControleSanitarioFilial
    {
        [PrimaryKey, Column("IDCONTROLESANITARIOFILIAL")]
        public long IDControleSanitarioFilial { get; set; }
        /// <summary>
        /// Matches the primary key column of ControleSanitario.
        /// </summary>
        [Column("IDCONTROLESANITARIO")]
        public long IDControleSanitario { get; set; }
        [Column("CONTROLESANITARIO_DESCRICAO")]
        public string ControleSanitario_Descricao { get; set; }
        [Column("IDFILIAL")]
        public long IDFilial { get; set; }
        [Column("FILIAL_DESCRICAO")]
        public string Filial_Descricao { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime DataInicioVigencia { get; set; }
        /// <summary>
        /// Nullable, so a row may have no end date; nothing here compares it with
        /// DataInicioVigencia.
        /// </summary>
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATACADASTRO")]
        public DateTime DataCadastro { get; set; }
    }
}
