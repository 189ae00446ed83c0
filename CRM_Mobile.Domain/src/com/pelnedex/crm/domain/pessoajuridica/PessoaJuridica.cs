/*
 * Holds one legal-entity record as read from and written to a SQLite table by sqlite-net, with
 * each property bound to the column named in its attribute. The class declares no primary key and
 * contains no logic, so it only carries data that other code fills and reads.
 */
using System;
using SQLite;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace com.pelnedex.crm.domain.pessoajuridica
{
    public class PessoaJuridica
    {
        [SQLite.ColumnAttribute("IDPESSOAJURIDICA")]
        public long idPessoaJuridica { get; set; }

        [SQLite.ColumnAttribute("IDPESSOAJURIDICASEQ")]
        public long idPessoaJuridicaSeq { get; set; }

        [SQLite.ColumnAttribute("NOMEFANTASIA")]
        public string nomeFantasia { get; set; }

        [SQLite.ColumnAttribute("CNPJ")]
        public string cnpj { get; set; }

        /// <summary>
        /// This property has no column attribute, so sqlite-net binds it to a column named after
        /// the property itself, cgc.
        /// </summary>
        public string cgc { get; set; }

        [SQLite.ColumnAttribute("DATAREGISTROJUNTACOMERCIAL")]
        public DateTime? dataRegistroJuntaComercial { get; set; }

        [SQLite.ColumnAttribute("NUMEROREGISTROJUNTACOMERCIAL")]
        public string numeroRegistroJuntaComercial { get; set; }

        [SQLite.ColumnAttribute("DATAFUNDACAO")]
        public DateTime? dataFundacao { get; set; }

        [SQLite.ColumnAttribute("NUMEROFUNCIONARIOS")]
        public decimal? numeroFuncionarios { get; set; }

        [SQLite.ColumnAttribute("VALORFATURAMENTO")]
        public decimal ? valorFaturamento { get; set; }

        [SQLite.ColumnAttribute("VALORFATURAMENTOANUAL")]
        public decimal?  valorFaturamentoAnual { get; set; }

        [SQLite.ColumnAttribute("VALORCAPITALSOCIAL")]
        public decimal? valorCapitalSocial { get; set; }

        [SQLite.ColumnAttribute("VALORCAPITALSUBSCRITO")]
        public decimal? valorCapitalSubscrito { get; set; }

        [SQLite.ColumnAttribute("VALORCAPITALINTEGRAL")]
        public decimal? valorCapitalIntegral { get; set; }

        /// <summary>
        /// The id is stored with its description text beside it, so a screen can show the origin
        /// type without a lookup. The phone and mobile operator pairs below follow the same
        /// id-plus-description pattern.
        /// </summary>
        [SQLite.ColumnAttribute("IDTIPOORIGEMCLIENTEOPORTUNIDADE")]
        public long? IdTipoOrigemClienteOportunidade { get; set; }

        [SQLite.ColumnAttribute("TIPOORIGEMCLIENTEOPORTUNIDADE")]
        public string TipoOrigemClienteOportunidade { get; set; }

        /// <summary>
        /// These column names are lower case while the earlier ones are upper case. SQLite matches
        /// column names without regard to case, so both styles bind the same way.
        /// </summary>
        [SQLite.ColumnAttribute("numerotelefone")]
        public string NumeroTelefone { get; set; }

        [SQLite.ColumnAttribute("idoperadoratelefone")]
        public long? IDOperadoraTelefone { get; set; }

        [SQLite.ColumnAttribute("descoperadoratelefone")]
        public string DescOperadoraTelefone { get; set; }

        [SQLite.ColumnAttribute("numerocelular")]
        public string NumeroCelular { get; set; }

        [SQLite.ColumnAttribute("idoperadoracelular")]
        public long? IDOperadoraCelular { get; set; }

        [SQLite.ColumnAttribute("descoperadoracelular")]
        public string DescOperadoraCelular { get; set; }

        /// <summary>
        /// This linked partner object has neither a column nor an ignore attribute. Nothing in the
        /// class fills it, so it stays null until the loading code sets it.
        /// </summary>
        public parceiro.Parceiro Parceiro { get;set; }
    }
}
