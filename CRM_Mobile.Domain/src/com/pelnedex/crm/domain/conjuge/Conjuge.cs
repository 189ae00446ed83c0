/*
 * Mapped row for a partner's spouse, keyed by idConjuge and tied to a partner through idParceiro,
 * with personal data and three state flags.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.conjuge {
    public class Conjuge {

        [PrimaryKey, Column("IDCONJUGE")]
        public long idConjuge { get; set; }
        [Column("NOME")]
        public string nome { get; set; }
        /// <summary>
        /// Both dates are nullable, so an unknown date stays null instead of DateTime.MinValue.
        /// </summary>
        [Column("DATANASCIMENTO")]
        public DateTime? dataNascimento { get; set; }
        [Column("CPF")]
        public string cpf { get; set; }
        [Column("RG")]
        public string rg { get; set; }
        [Column("ORGAOEXPEDIDOR")]
        public string orgaoExpedidor { get; set; }
        [Column("DATACASAMENTO")]
        public DateTime? dataCasamento { get; set; }
        [Column("REGIMECASAMENTO")]
        public string regimeCasamento { get; set; }
        [Column("TELEFONE")]
        public string telefone { get; set; }
        [Column("EMAIL")]
        public string email { get; set; }
        [Column("IDPARCEIRO")]
        public long idParceiro { get; set; }
        
        /// <summary>
        /// novo, excluido and alterado have no Column attribute, and nothing here sets them;
        /// callers mark the row's state.
        /// </summary>
        public bool novo { get; set; }
        public bool excluido { get; set; }
        public bool alterado { get; set; }
    }
}
