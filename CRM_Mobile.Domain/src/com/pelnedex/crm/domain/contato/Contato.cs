/*
 * Mapped contact row for a partner, holding phones, e-mails, personal details and nullable lookup
 * ids, most paired with a stored description column. The four operator description properties and
 * the three state flags have no Column attribute, so callers fill them. ToString shows nome, which
 * may be null.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.contato {
    public class Contato {
        [PrimaryKey, Column("IDCONTATO")]
        public long idContato { get; set; }
        /// <summary>
        /// idLocal is nullable, so a contact may have none, while idParceiro is always a number and
        /// is 0 when unset.
        /// </summary>
        [Column("IDLOCAL")]
        public long? idLocal { get; set; }
        [Column("IDPARCEIRO")]
        public long idParceiro { get; set; }
        [Column("TELEFONE")]
        public string telefone { get; set; }
        [Column("TELEFONE2")]
        public string telefone2 { get; set; }
        [Column("CELULAR")]
        public string celular { get; set; }
        [Column("CELULAR2")]
        public string celular2 { get; set; }
        [Column("CARGO")]
        public string cargo { get; set; }
        [Column("NOME")]
        public string nome { get; set; }
        [Column("EMAIL")]
        public string email { get; set; }
        [Column("EMAIL2")]
        public string email2 { get; set; }
        /// <summary>
        /// These lookup ids are nullable. Their text comes from the GRAUDEINFLUENCIA_DESCRICAO and
        /// GRAUDEESCOLARIDADE_DESCRICAO columns below, which this class never fills from the ids.
        /// </summary>
        [Column("IDGRAUDEINFLUENCIA")]
        public long? idGrauDeInfluencia { get; set; }
        [Column("IDGRAUDEESCOLARIDADE")]
        public long? idGrauDeEscolaridade { get; set; }
        [Column("OBSERVACAO")]
        public string observacao { get; set; }
        [Column("IDUSUARIO")]
        public long idUsuario { get; set; }
        [Column("DATACADASTRO")]
        public DateTime dataCadastro { get; set; }
        /// <summary>
        /// ativo is a decimal, not a bool, so it must be compared numerically.
        /// </summary>
        [Column("ATIVO")]
        public decimal ativo { get; set; }
        [Column("GRAUDEINFLUENCIA_DESCRICAO")]
        public string grauinfluencia_descricao { get; set; }
        [Column("GRAUDEESCOLARIDADE_DESCRICAO")]
        public string grauescolaridade_descricao { get; set; }
        [Column("CPF")]
        public string cpf { get; set; }
        [Column("DATANASCIMENTO")]
        public DateTime? datanascimento { get; set; }
        [Column("HOBBY")]
        public string hobby { get; set; }
        [Column("TIMEFUTEBOL")]
        public string timefutebol { get; set; }
        [Column("IDESTADOCIVIL")]
        public long? idEstadoCivil { get; set; }
        [Column("ESTADOCIVIL")]
        public string estadoCivil { get; set; }
        /// <summary>
        /// A second name column for the influence level, separate from grauinfluencia_descricao;
        /// nothing here keeps the two in step.
        /// </summary>
        [Column("NOME_GRAUINFLUENCIA")]
        public string nomeGrauInfluencia { get; set; }
        [Column("IDIDIOMA")]
        public long? IdIdioma { get; set; }
        [Column("IDIOMA")]
        public string Idioma { get; set; }
        /// <summary>
        /// Each operator id pairs with one phone field in order: telefone, telefone2, celular and
        /// celular2, matching the Descricao properties below.
        /// </summary>
        [Column("IDOPERADORA")]
        public long? IDOperadora { get; set; }
        [Column("IDOPERADORATELEFONE2")]
        public long? IDOperadoraTelefone2 { get; set; }
        [Column("IDOPERADORACELULAR")]
        public long? IDOperadoraCelular { get; set; }
        [Column("IDOPERADORACELULAR2")]
        public long? IDOperadoraCelular2 { get; set; }
        /// <summary>
        /// No Column attribute; callers set these descriptions, since no column is named for them
        /// here.
        /// </summary>
        public string DescricaoOperadora { get; set; }
        public string DescricaoOperadoraTelefone2 { get; set; }
        public string DescricaoOperadoraCelular { get; set; }
        public string DescricaoOperadoraCelular2 { get; set; }
        /// <summary>
        /// novo, excluido and alterado are plain flags set by callers; nothing in this class
        /// changes them.
        /// </summary>
        public Boolean novo { get; set; }
        public Boolean excluido { get; set; }
        public Boolean alterado { get; set; }

        public override string ToString() {
            return nome;
        }

    }
}
