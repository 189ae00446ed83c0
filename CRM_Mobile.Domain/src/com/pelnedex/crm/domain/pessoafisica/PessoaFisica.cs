/*
 * Maps a person row for sqlite-net, keyed by idPessoaFisicaSeq, with identity, document, family,
 * work, contact and preference data, plus a Conjuge reference held alongside. Several lookups are
 * stored twice, as an id and as its text, such as IdIdioma with Idioma or IDOperadora with
 * DescricaoOperadora. This lets a row be shown without a join. It has no methods.
 */
using System;
using SQLite;
using com.pelnedex.crm.domain.conjuge;

namespace com.pelnedex.crm.domain.pessoafisica
{
    public class PessoaFisica
    {
        /// <summary>
        /// The primary key is this sequence column, not idPessoaFisica, so lookups by primary key,
        /// such as sqlite-net's Get or Find, use this value.
        /// </summary>
        [PrimaryKey, Column("IDPESSOAFISICASEQ")]
        public long idPessoaFisicaSeq { get; set; }

        [Column("IDPESSOAFISICACOMPLEMENTAR")]
        public long? idPessoaFisicaComplementar { get; set; }

        [Column("IDPESSOAFISICACOMPLEMENTARSEQ")]
        public long? idPessoaFisicaComplementarSeq { get; set; }

        /// <summary>
        /// sexo, empregador and numeroDependentes are nullable decimals, so code that reads them as
        /// numbers must handle null and non-integral values.
        /// </summary>
        [Column("SEXO")]
        public decimal? sexo { get; set; }

        [Column("CPF")]
        public string cpf { get; set; }

        [Column("DATANASCIMENTO")]
        public DateTime? dataNascimento { get; set; }

        [Column("IDCIDADENASCIMENTO")]
        public long? idCidadeNascimento { get; set; }

        [Column("CIDADENASCIMENTO")]
        public string cidadeNascimento { get; set; }

        [Column("RG")]
        public string rg { get; set; }

        [Column("ORGAOEXPEDIDOR")]
        public string orgaoExpedidor { get; set; }

        [Column("DATAEXPEDICAO")]
        public DateTime? dataExpedicao { get; set; }

        [Column("NOMEPAI")]
        public string nomePai { get; set; }

        [Column("NOMEMAE")]
        public string nomeMae { get; set; }

        [Column("LOCALTRABALHO")]
        public string localTrabalho { get; set; }

        [Column("DATAADMISSAOTRABALHO")]
        public DateTime? dataAdmissaoTrabalho { get; set; }

        [Column("FONETRABALHO")]
        public string foneTrabalho { get; set; }

        [Column("RENDAMENSAL")]
        public decimal? rendaMensal { get; set; }

        [Column("EMPREGADOR")]
        public decimal? empregador { get; set; }

        [Column("NUMERODEPENDENTES")]
        public decimal? numeroDependentes { get; set; }

        [Column("CELULAR")]
        public string celular { get; set; }

        [Column("DATANASCIMENTOPAI")]
        public DateTime? dataNascimentoPai { get; set; }

        [Column("DATANASCIMENTOMAE")]
        public DateTime? dataNascimentoMae { get; set; }

        [Column("IDESTADOCIVIL")]
        public long? idEstadoCivil { get; set; }

        [Column("ESTADOCIVIL")]
        public string estadoCivil { get; set; }

        [Column("PAISNACIONALIDADE")]
        public string paisNacionalidade { get; set; }

        /// <summary>
        /// Unlike most optional fields here, bloqueado is a non-nullable decimal, so an instance
        /// built in code starts at 0.
        /// </summary>
        [Column("BLOQUEADO")]
        public decimal bloqueado { get; set; }

        [Column("HOBBY")]
        public string hobby { get; set; }

        [Column("TIMEFUTEBOL")]
        public string timeFutebol { get; set; }

        /// <summary>
        /// Starts at -1, while the primary key above starts at 0.
        /// </summary>
        [Column("IDPESSOAFISICA")]
        public long idPessoaFisica { get; set; } = -1;

        /// <summary>
        /// Holds a Conjuge object rather than a scalar value and carries no Column attribute.
        /// </summary>
        public Conjuge conjuge { get; set; }

        [Column("IDIDIOMA")]
        public long? IdIdioma { get; set; }

        [Column("IDTIPOORIGEMCLIENTEOPORTUNIDADE")]
        public long? IdTipoOrigemClienteOportunidade { get; set; }

        [Column("IDIOMA")]
        public string Idioma { get; set; }

        [Column("TIPOORIGEMCLIENTEOPORTUNIDADE")]
        public string TipoOrigemClienteOportunidade { get; set; }

        /// <summary>
        /// These two column names are written in lowercase, unlike the others; SQLite matches
        /// column names without regard to case.
        /// </summary>
        [Column("idpaisnacionalidade")]
        public long? idPaisNacionalidade { get; set; }

        [Column("pessoapoliticamenteexposta")]
        public long? PessoaPoliticamenteExposta { get; set; }

        [Column("IDOPERADORA")]
        public long? IDOperadora { get; set; }

        [Column("DESCRICAOOPERADORA")]
        public string DescricaoOperadora { get; set; }

        [Column("IDOPERADORACELULAR")]
        public long? IDOperadoraCelular { get; set; }

        [Column("DESCRICAOOPERADORACELULAR")]
        public string DescricaoOperadoraCelular { get; set; }

        [Column("IDTIMEDEFUTEBOL")]
        public long? IDTimeDeFutebol { get; set; }

    }
}
