/*
 * Describes a partner as one row of SQLite columns keyed by IDPARCEIRO, plus related records held
 * in object and list properties. Properties without a Column attribute, such as documento, the
 * related objects and lists, and the novo and bloquearEdicao flags, have no column name of their
 * own. Many indicator columns are decimal? rather than bool, while a few are plain bool. Clone
 * gives a shallow copy, so a clone and its source share every list and nested object. The nested
 * AreaNegocioParceiro and ConfiguracoesParceiroAtualizado classes have the shapes of rows from
 * other queries.
 */
using System;
using System.Collections.Generic;

using SQLite;

using com.pelnedex.crm.domain.parceirosocio;
using com.pelnedex.crm.domain.parceiroavalista;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.parceiroimagem;
using com.pelnedex.crm.domain.parceirofornecedor;
using com.pelnedex.crm.domain.conjuge;
using com.pelnedex.crm.domain.filho;
using com.pelnedex.crm.domain.referencia;
using com.pelnedex.crm.domain.parceirocanal;
using com.pelnedex.crm.domain.area;
using com.pelnedex.crm.domain.maquina;
using com.pelnedex.crm.domain.bempatrimonial;
using com.pelnedex.crm.domain.propriedade;
using com.pelnedex.crm.domain.receita;
using com.pelnedex.crm.domain.contato;
using com.pelnedex.crm.domain.pessoafisica;
using com.pelnedex.crm.domain.pessoajuridica;
using com.pelnedex.crm.domain.cidade;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.unidadefederativa;
using com.pelnedex.crm.domain.parceiroconsultoria;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.parceirotipoparceiro;

namespace com.pelnedex.crm.domain.parceiro
{
    public class Parceiro
    {
        /// <summary>
        /// Starts at -1, so a fresh instance reports -1 rather than 0 until a row or a caller sets
        /// the key.
        /// </summary>
        [PrimaryKey]
        [Column("IDPARCEIRO")]
        public long idParceiro { get; set; } = -1;

        [Column("NOME")]
        public string nome { get; set; }

        /// <summary>
        /// CPF (11 digits) or CNPJ (14 digits) of the partner, when a query or a screen gives it.
        /// </summary>
        public string documento { get; set; }

        [Column("INFERIORSUPERIOR")]
        public string inferirorSuperior { get; set; }

        [Column("DESCRICAO")]
        public string descricao { get; set; }

        [Column("NUMEROMATRICULA")]
        public string matricula { get; set; }

        [Column("MATRICULANOME")]
        public string matriculaNome { get; set; }

        [Column("BLOQUEIO")]
        public string bloqueio { get; set; }

        [Column("CHECK")]
        public bool check { get; set; }

        [Column("OBSERVACAO")]
        public string observacao { get; set; }

        /// <summary>
        /// These indicator columns are decimal? rather than bool, so callers compare numeric values
        /// and must handle null when the row leaves the column NULL.
        /// </summary>
        [Column("ATIVO")]
        public decimal? ativo { get; set; }

        [Column("CLIENTENAOCLIENTE")]
        public decimal? clientenaocliente { get; set; }

        [Column("PROSPECT")]
        public decimal? Prospect { get; set; }

        [Column("REVENDA")]
        public decimal? Revenda { get; set; }

        [Column("UTILIZASERVICOMAQUINATERCEIRO")]
        public decimal? utilizaServicoMaquinaTerceiro { get; set; }

        [Column("PRESTASERVICOMAQUINATERCEIRO")]
        public decimal? prestaServicoMaquinaTerceiro { get; set; }

        /// <summary>
        /// Dates here are nullable, so missing values stay null.
        /// </summary>
        [Column("DATAULTIMAATUALIZACAO")]
        public DateTime? dataUltimaAtualizacao { get; set; }

        /// <summary>
        /// Non-nullable, so an instance not loaded from a row reads 0.
        /// </summary>
        [Column("CODIGO")]
        public decimal codigo { get; set; }

        [Column("IDTIPOPARCEIRO")]
        public long? idTipoParceiro { get; set; }

        [Column("TIPOPESSOA")]
        public decimal? tipoPessoa { get; set; }

        /// <summary>
        /// Alias for matricula. [Ignore] keeps SQLite from mapping the same value twice, and
        /// setting either property changes both.
        /// </summary>
        [Ignore]
        public string numeroMatricula { get => matricula; set => matricula = value; }

        /// <summary>
        /// Raw image bytes; Clone shares this array with the copy rather than duplicating it.
        /// </summary>
        [Column("IMAGEM")]
        public byte[] imagem { get; set; }

        [Column("DATACADASTRO")]
        public DateTime? dataCadastro { get; set; }

        [Column("DATAVENCIMENTO")]
        public DateTime? dataVencimento { get; set; }

        [Column("EMAIL")]
        public string email { get; set; }

        [Column("HOMEPAGE")]
        public string homePage { get; set; }

        [Column("IDLOCALPADRAO")]
        public long? idLocalPadrao { get; set; }

        [Column("IDLOCAL")]
        public long? idLocal { get; set; }

        [Column("LOCAL_ENDERECO")]
        public string localEndereco { get; set; }

        [Column("LOCAL")]
        public string localNome { get; set; }

        [Column("BLOQUEADO")]
        public decimal? bloqueado { get; set; }

        [Column("IDGRUPOEMPRESARIAL")]
        public long? idGrupoEmpresarial { get; set; }

        [Column("CONTRIBUENTE")]
        public decimal? contribuinte { get; set; }

        [Column("IDPARCEIROSUPERIOR")]
        public long? idParceiroSuperior { get; set; }

        [Column("NOMEPARCEIROSUPERIOR")]
        public string nomeParceiroSuperior { get; set; }

        /// <summary>
        /// Plain bool like check, intercooperado and torlelio, so it defaults to false and cannot
        /// hold null, unlike the decimal? indicators.
        /// </summary>
        [Column("RECEBEPREMIACAO")]
        public bool recebePremiacao { get; set; }

        [Column("CHAVEERP")]
        public string chaveErp { get; set; }

        [Column("IDFILIAL")]
        public long? idFilial { get; set; }

        [Column("BLOQUEIOPRAZO")]
        public decimal? bloqueioPrazo { get; set; }

        [Column("PARECERGERENTE")]
        public string parecerGerente { get; set; }

        [Column("PARECERCONSULTOR")]
        public string parecerConsultor { get; set; }

        /// <summary>
        /// Carries no Column attribute, unlike the opinion texts and the user fields around it.
        /// </summary>
        public bool alterouParecerGerenteOuConsultor { get; set; }

        [Column("IDUSUARIOULTIMAALTERACAOGERENTE")]
        public long? IDUsuarioUltimaAlteracaoParecerGerente { get; set; }

        [Column("NOMEUSUARIOULTIMAALTERACAOPARECERGERENTE")]
        public string NomeUsuarioUltimaAlteracaoParecerGerente { get; set; }

        [Column("IDUSUARIOULTIMAALTERACAOCONSULTOR")]
        public long? IDUsuarioUltimaAlteracaoParecerConsultor { get; set; }

        [Column("NOMEUSUARIOULTIMAALTERACAOPARECERCONSULTOR")]
        public string NomeUsuarioUltimaAlteracaoParecerConsultor { get; set; }

        [Column("IDUSUARIOCRIACAO")]
        public long? IDUsuarioCriacao { get; set; }

        [Column("IDUSUARIOALTERACAO")]
        public long? IDUsuarioAlteracao { get; set; }

        [Column("SEGMENTO")]
        public string Segmento { get; set; }

        [Column("INTERCOOPERADO")]
        public bool intercooperado { get; set; }

        [Column("TORLELIO")]
        public bool torlelio { get; set; }

        [Column("DESCRICAOLOCALFATCOBRANCA")]
        public string descricaoLocalFatCobranca { get; set; }

        [Column("LOCALFATCOBRANCA")]
        public string localFatCobranca { get; set; }

        [Column("FACEBOOK")]
        public string Facebook { get; set; }

        [Column("INSTAGRAM")]
        public string Instagram { get; set; }

        [Column("LINKEDIN")]
        public string Linkedin { get; set; }

        [Column("IDLEAD")]
        public long? IDLead { get; set; }

        /// <summary>
        /// Non-nullable decimal, so it reads 0 until set.
        /// </summary>
        [Column("ANONIMIZADO")]
        public decimal Anonimizado { get; set; }

        /// <summary>
        /// A long? value, not text like bloqueio above.
        /// </summary>
        [Column("MOTIVOBLOQUEIO")]
        public long? MotivoBloqueio { get; set; }

        public string ComportamentoCompra { get; set; }

        /// <summary>
        /// Single related objects; each stays null until a caller assigns it.
        /// </summary>
        public PessoaFisica pessoaFisica { get; set; }
        public PessoaJuridica pessoaJuridica { get; set; }
        public Cidade cidade { get; set; }
        public Local localpadrao { get; set; }
        public UnidadeFederativa unidadeFederativa { get; set; }

        /// <summary>
        /// Related lists start null, not empty, so callers must assign them or null-check them
        /// before adding or iterating.
        /// </summary>
        public List<Local> listLocal { get; set; }
        public List<Propriedade> listPropriedade { get; set; }
        public List<BemPatrimonial> listBemPatrimonial { get; set; }
        public List<Referencia> listReferencia { get; set; }
        public List<Filho> listFilho { get; set; }
        public List<Conjuge> listConjuge { get; set; }
        /// <summary>
        /// Holds one BemPatrimonial, not a list, even though it sits among the lists.
        /// </summary>
        public BemPatrimonial listBemPatrimonialPorId { get; set; }
        public List<Area> listArea { get; set; }
        public List<Receita> listReceita { get; set; }
        public List<Contato> listContato { get; set; }
        public List<ParceiroFornecedor> listFornecedor { get; set; }
        public List<ParceiroImagem> listImagem { get; set; }
        public List<ParceiroCanal> listCanal { get; set; }
        public List<ParceiroConsultoria> listConsultoria { get; set; }
        public List<Maquina> listMaquina { get; set; }
        public List<ParceiroMaquina> listParceiroMaquina { get; set; }
        public List<ParceiroSocio> listSocio { get; set; }
        public List<ParceiroAvalista> listAvalista { get; set; }
        public List<ParceiroTipoParceiro> listTipoParceiro { get; set; }

        /// <summary>
        /// Flags without columns; both default to false.
        /// </summary>
        public bool novo { get; set; }
        public bool bloquearEdicao { get; set; }

        /// <summary>
        /// Shows the partner by name, and returns null when nome is unset.
        /// </summary>
        public override string ToString()
        {
            return nome;
        }

        /// <summary>
        /// MemberwiseClone copies field values only. The clone gets the same List instances, nested
        /// objects and imagem array, so adding to clone.listContato also changes the source's list,
        /// while reassigning a string or a number on the clone leaves the source alone.
        /// </summary>
        public Parceiro Clone()
        {
            return (Parceiro)this.MemberwiseClone();
        }

        /// <summary>
        /// Row shape for a partner's business area, with its status text and validity dates; either
        /// date may be null.
        /// </summary>
        public class AreaNegocioParceiro
        {
            [Column("AREANEGOCIO_DESCRICAO")]
            public string AreaNegocio_Descricao { get; set; }

            [Column("SITUACAOAREANEGOCIO")]
            public string SituacaoAreaNegocio { get; set; }

            [Column("DATAINICIOVIGENCIA")]
            public DateTime? DataInicioVigencia { get; set; }

            [Column("DATAFIMVIGENCIA")]
            public DateTime? DataFimVigencia { get; set; }
        }

        /// <summary>
        /// Row shape naming a producer, a record item, its situation, a partner id and the change
        /// date.
        /// </summary>
        public class ConfiguracoesParceiroAtualizado
        {
            [Column("PRODUTOR")]
            public string Produtor { get; set; }

            [Column("ITEMCADASTRO")]
            public string ItemCadastro { get; set; }

            [Column("SITUACAO")]
            public string Situacao { get; set; }

            /// <summary>
            /// This is decimal? while Parceiro.idParceiro is long, so matching the two needs a
            /// conversion and a null check: for example, 42m must be cast to 42L.
            /// </summary>
            [Column("IDPARCEIRO")]
            public decimal? IDParceiro { get; set; }

            [Column("DATAALTERACAO")]
            public DateTime? DataAlteracao { get; set; }
        }
    }
}
