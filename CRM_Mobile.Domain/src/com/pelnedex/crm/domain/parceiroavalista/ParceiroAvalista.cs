/*
 * Holds a guarantor of a partner: name, CPF, spouse data, marital status and ERP key, with
 * IDParceiro pointing at the partner and three change flags.
 */
using SQLite;

namespace com.pelnedex.crm.domain.parceiroavalista
{
    public class ParceiroAvalista
    {
        [PrimaryKey]
        [Column("IDPARCEIROAVALISTA")]
        public long IDParceiroAvalista { get; set; }

        [Column("IDPARCEIRO")]
        public long IDParceiro { get; set; }

        [Column("NOME")]
        public string Nome { get; set; }

        [Column("IDSITUACAO")]
        public int IDSituacao { get; set; }

        [Column("CPF")]
        public string CPF { get; set; }

        /// <summary>
        /// Matricula, IDEstadoCivil and IDParceiroSelecionado are nullable, so they may stay unset.
        /// </summary>
        [Column("MATRICULA")]
        public long? Matricula { get; set; }

        [Column("NOMECONJUGE")]
        public string NomeConjuge { get; set; }

        [Column("CPFCONJUGE")]
        public string CPFconjuge { get; set; }

        [Column("TELEFONE")]
        public string Telefone { get; set; }

        /// <summary>
        /// Starts at 1 for a new instance instead of the default 0.
        /// </summary>
        [Column("TIPOPESSOA")]
        public decimal TipoPessoa { get; set; } = 1M;

        /// <summary>
        /// A nullable enum, so the column can be empty when no marriage regime is set.
        /// </summary>
        [Column("REGIMECASAMENTO")]
        public ParceiroAvalistaRegimeCasamento? RegimeCasamento { get; set; }

        [Column("IDESTADOCIVIL")]
        public long? IDEstadoCivil { get; set; }

        [Column("CHAVEERP")]
        public string ChaveERP { get; set; }

        [Column("IDPARCEIROSELECIONADO")]
        public long? IDParceiroSelecionado { get; set; }   

        /// <summary>
        /// novo, alterado and excluido have no Column attribute and are plain flags this class
        /// never sets itself.
        /// </summary>
        public bool novo { get; set; }

        public bool alterado { get; set; }

        public bool excluido { get; set; }
    }
}
