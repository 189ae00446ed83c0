/*
 * Maps a site row, such as a partner's address or property, read from SQLite. It holds contact and
 * address data, tax registrations, links to city, partner, region, branch and billing sites,
 * status values, coordinates and joined descriptions. Properties without a Column attribute,
 * together with the public fields, hold state set by other code: a distance, edit flags, a City
 * object and a list of restrictions. ToString picks which of two descriptions a display shows.
 */
using com.pelnedex.crm.domain.cidade;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.local;
using System;
using System.Collections.Generic;

namespace com.pelnedex.crm.domain.local
{
    public class Local
    {
        /// <summary>
        /// A public field, not a property, so the property-based SQLite mapping leaves it out. Each
        /// new instance starts with it at 3.
        /// </summary>
        public int RegraConsultaRegiao = 3;
        /// <summary>
        /// Marked as primary key, so two sites with the same idLocal cannot both be stored.
        /// </summary>
        [SQLite.PrimaryKey]
        [SQLite.Column("IDLOCAL")]
        public long idLocal { get; set; }

        [SQLite.Column("CODIGO")]
        public string codigo { get; set; }

        [SQLite.Column("DESCRICAO")]
        public string descricao { get; set; }

        /// <summary>
        /// The site's description under the name the order screens use.
        /// </summary>
        [SQLite.Ignore]
        public string nome { get { return descricao; } set { descricao = value; } }

        [SQLite.Column("OBSERVACAO")]
        public string observacao { get; set; }

        [SQLite.Column("DESCRICAOORIGINAL")]
        public string descricaoOriginal { get; set; }

        [SQLite.Column("ENDERECO")]
        public string endereco { get; set; }

        [SQLite.Column("BAIRRO")]
        public string bairro { get; set; }

        [SQLite.Column("TELEFONE")]
        public string telefone { get; set; }

        [SQLite.Column("FAX")]
        public string fax { get; set; }

        [SQLite.Column("NUMEROEMPREGADOS")]
        public string numeroEmpregado { get; set; }

        [SQLite.Column("EMAIL")]
        public string email { get; set; }

        [SQLite.Column("CNPJ")]
        public string cnpj { get; set; }

        [SQLite.Column("CEP")]
        public string cep { get; set; }

        [SQLite.Column("CIDADE_DESCRICAO")]
        public string cidadeDescricao { get; set; }

        /// <summary>
        /// The links from here on are nullable, so a missing city, user, partner or other reference
        /// stays null rather than reading as 0.
        /// </summary>
        [SQLite.Column("IDCIDADE")]
        public Nullable<long> idCidade { get; set; }

        [SQLite.Column("IDUSUARIO")]
        public Nullable<long> idUsuario { get; set; }

        [SQLite.Column("IDPARCEIRO")]
        public Nullable<long> idParceiro { get; set; }

        [SQLite.Column("NOME_PARCEIRO")]
        public string nomeParceiro { get; set; }

        [SQLite.Column("DESCRICAO_PARCEIRO")]
        public string descricaoParceiro { get; set; }

        [SQLite.Column("IDLOCALPADRAOPARCEIRO")]
        public Nullable<long> idLocalPadraoParceiro { get; set; }

        [SQLite.Column("IDPARCEIROSUPERIOR")]
        public Nullable<long> idParceiroSuperior { get; set; }

        [SQLite.Column("IDTIPODOCUMENTOCOBRANCA")]
        public Nullable<long> idTipoDocumentoCobranca { get; set; }

        [SQLite.Column("IDLOCALREFERENCIA")]
        public Nullable<long> idLocalReferencia { get; set; }

        [SQLite.Column("IDLOCALCOBRANCA")]
        public Nullable<long> idLocalCobranca { get; set; }

        [SQLite.Column("IDFILIALACERTO")]
        public Nullable<long> idFilialAcerto { get; set; }

        [SQLite.Column("NUMEROPARCELAS")]
        public Nullable<decimal> numeroParcelas { get; set; }

        [SQLite.Column("IDREGIAO")]
        public Nullable<long> idRegiao { get; set; }

        [SQLite.Column("IDUNIDADEFEDERATIVA")]
        public Nullable<long> idUnidadeFederativa { get; set; }

        [SQLite.Column("INSCRICAOESTADUAL")]
        public string inscricaoEstadual { get; set; }

        [SQLite.Column("INSCRICAOMUNICIPAL")]
        public string inscricaoMunicipal { get; set; }

        [SQLite.Column("DATAENDERECO")]
        public Nullable<DateTime> dataEndereco { get; set; }

        /// <summary>
        /// Status values such as ativo and bloqueado are nullable decimals, not bools, so callers
        /// must handle null and compare numbers.
        /// </summary>
        [SQLite.Column("ATIVO")]
        public Nullable<decimal> ativo { get; set; }

        [SQLite.Column("DATAULTIMAATUALIZACAO")]
        public Nullable<DateTime> dataUltimaAtualizacao { get; set; }

        [SQLite.Column("DATACADASTRO")]
        public Nullable<DateTime> dataCadastro { get; set; }

        [SQLite.Column("SIGLAUF")]
        public string siglaUF { get; set; }

        [SQLite.Column("BLOQUEADO")]
        public Nullable<decimal> bloqueado { get; set; }

        /// <summary>
        /// Coordinates are kept as text, so any distance math must parse them first, and an empty
        /// or malformed string will not parse.
        /// </summary>
        [SQLite.Column("LATITUDE")]
        public string latitude { get; set; }

        [SQLite.Column("LONGITUDE")]
        public string longitude { get; set; }

        [SQLite.Column("ALTITUDE")]
        public string altitude { get; set; }

        [SQLite.Column("COUNTREGISTROS")]
        public Nullable<int> countRegistros { get; set; }

        [SQLite.Column("DESC_LOCAL")]
        public string descLocal { get; set; }

        [SQLite.Column("CHAVEERP")]
        public string chaveerp { get; set; }

        [SQLite.Column("IDFILIAL")]
        public Nullable<long> idFilial { get; set; }

        [SQLite.Column("FILIAL")]
        public string descLocalFilial { get; set; }

        /// <summary>
        /// Has no column name; it stays null until other code assigns a distance.
        /// </summary>
        public Nullable<double> distanciaDoLocalAtual { get; set; }

        public bool novo { get; set; }

        public bool alterado { get; set; }

        /// <summary>
        /// check and update are plain fields outside the SQLite mapping, and both start false on
        /// each new instance.
        /// </summary>
        public bool check = false;

        public bool update = false;

        [SQLite.Column("FATURAMENTOENTREGA")]
        public Nullable<decimal> faturamentoEntrega { get; set; }

        [SQLite.Column("COBRANCA")]
        public Nullable<decimal> cobranca { get; set; }

        [SQLite.Column("RESTRITO")]
        public Nullable<decimal> restrito { get; set; }

        [SQLite.Column("FAT_COBRANCA")]
        public string fatCobranca { get; set; }

        [SQLite.Column("DESCRICAOLOCAL")]
        public string DescricaoLocal { get; set; }
        [SQLite.Column("NOMECONTATO")]
        public string nomeContato { get; set; }
        [SQLite.Column("CELULAR")]
        public string celular { get; set; }
		
		[SQLite.Column("PARCEIRO")]
        public string parceiro { get; set; }
		
		[SQLite.Column("SUGESTAODESCRICAOPROPRIEDADE")]
        public string SugestaoDescricaoPropriedade { get; set; }

        /// <summary>
        /// An object reference rather than a column value; it stays null until code assigns it,
        /// separate from idCidade and cidadeDescricao.
        /// </summary>
        public Cidade cidade { get; set; }

        /// <summary>
        /// A plain field starting at 0, outside the SQLite mapping.
        /// </summary>
        public int tipo = 0;

        public string LocalReferencia { get; set; }

        /// <summary>
        /// Null until assigned, so callers must check before iterating.
        /// </summary>
        public List<LocalTipoRestricao> listLocalRestricao { get; set; }

        public long RegiaoRegiaoLocal { get; set; }

        

        /// <summary>
        /// Returns DescricaoLocal unless it is null or empty, and otherwise returns descLocal,
        /// which may itself be null. For example, DescricaoLocal "" and descLocal "Sede" give
        /// "Sede".
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(DescricaoLocal))
            {
                return DescricaoLocal;
            }
            else
            {
                return descLocal;
            }
        }
    }
}
