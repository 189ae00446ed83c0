using System;
using com.pelnedex.crm.domain.itemquestionariosolicitacaoaplicado;
using com.pelnedex.crm.domain.solicitacaofeedback;
using SQLite;

namespace com.pelnedex.crm.domain.solicitacao
{
    /// <summary>
    /// Classe da Entidade de Solicitacao
    /// </summary>
    public class Solicitacao
    {

        /// <summary>
        /// This is a public field, not a property. SQLite-net maps only properties, so this flag
        /// lives in memory only and is never written to or read from the table. Everything read
        /// back from the database therefore has Novo set to false. The class also has no PrimaryKey
        /// attribute, so a stored request is located by IDSolicitacao only through explicit
        /// queries. IDSolicitacao starts at -1 until an id is assigned. IDSolicitacaoStatus and
        /// IDStatusSolicitacao are separate columns, so each must be filled on its own.
        /// </summary>
        public bool Novo;

        /// <summary>
        /// Id da Entidade de Solicitacao
        /// </summary>
        [Column("IDSOLICITACAO")]
        public long IDSolicitacao { get; set; } = -1;

        /// <summary>
        /// Codigo da Solicitacao gerado na Criacao da Mesma
        /// </summary>
        [Column("CODIGO")]
        public string Codigo { get; set; }

        /// <summary>
        /// Id da Filial Atual do Usuario que esta logado
        /// </summary>
        [Column("IDFILIAL")]
        public long IDFilial { get; set; }

        /// <summary>
        /// Id do Usuario que foi o Responsavel por Solicitar o Assunto
        /// </summary>
        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }

        /// <summary>
        /// Id do Usuario que esta Logado na CRM no Momento da Solicitacao
        /// </summary>
        [Column("IDUSUARIOCRIADOR")]
        public long IDUsuarioCriador { get; set; }

        /// <summary>
        /// Id do Local associado com a Solicitacao
        /// </summary>
        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }

        /// <summary>
        /// Indica se a Solicitacao esta sendo Cadastrada de Forma Interna
        /// </summary>
        [Column("INTERNA")]
        public bool Interna { get; set; }

        /// <summary>
        /// Indica o Id do Tipo de Criticidade da Solicitacao atribuido pelo Usuario
        /// </summary>
        [Column("IDTIPOCRITICIDADE")]
        public long? IDTipoCriticidade { get; set; }

        /// <summary>
        /// Indica o Id da Area de Negocio associado com a Solicitacao
        /// </summary>
        [Column("IDAREADENEGOCIO")]
        public long IDAreaDeNegocio { get; set; }

        /// <summary>
        /// Indica o Id do Tipo de Solicitacao associada com a Solicitacao
        /// </summary>
        [Column("IDTIPOSOLICITACAO")]
        public long IDTipoSolicitacao { get; set; }

        /// <summary>
        /// Descricao da Solicitacao
        /// </summary>
        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        /// <summary>
        /// Id do Parceiro Associado com a Solicitacao
        /// </summary>
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }

        /// <summary>
        /// Nome da Pessoa de Contato da Solicitacao
        /// </summary>
        [Column("PESSOAREFERIDA")]
        public string PessoaReferida { get; set; }

        /// <summary>
        /// Descricao da Peca/Maquina associada com a Solicitacao
        /// </summary>
        [Column("PECAMAQUINA")]
        public string PecaMaquina { get; set; }

        /// <summary>
        /// Id do Servico associado a Solicitacao
        /// </summary>
        [Column("IDSERVICO")]
        public long? IDServico { get; set; }

        /// <summary>
        /// Data Prevista de Conclusao da Solicitacao
        /// </summary>
        [Column("DATAPREVISTACONCLUSAO")]
        public DateTime? DataPrevistaConclusao { get; set; }

        /// <summary>
        /// Justificativa associada caso a Solicitacao seja Cancelada
        /// </summary>
        [Column("JUSTIFICATIVACANCELAMENTO")]
        public string JustificativaCancelamento { get; set; }

        /// <summary>
        /// Data e Hora da Criacao da Solicitacao
        /// </summary>
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }

        /// <summary>
        /// Data e Hora que Indica o Ultimo Momento que houve uma Atualizacao na Solicitacao
        /// </summary>
        [Column("DATAULTIMAATUALIZACAO")]
        public DateTime? DataUltimaAtualizacao { get; set; }

        /// <summary>
        /// Descricao do Tipo de Solicitacao
        /// </summary>
        [Column("DESCRICAOTIPOSOLICITACAO")]
        public string DescricaoTipoSolicitacao { get; set; }

        /// <summary>
        /// Nome do Parceiro vinculado a Solicitacao
        /// </summary>
        [Column("NOMEPARCEIRO")]
        public string NomeParceiro { get; set; }

        /// <summary>
        /// Descricao da Area de Negocio vinculada a Solicitacao
        /// </summary>
        [Column("DESCRICAOAREADENEGOCIO")]
        public string DescricaoAreaDeNegocio { get; set; }

        /// <summary>
        /// Id do Status da Solicitacao
        /// </summary>
        [Column("IDSOLICITACAOSTATUS")]
        public long IDSolicitacaoStatus { get; set; }

        /// <summary>
        /// Id do Status de Solicitacao atual
        /// </summary>
        [Column("IDSTATUSSOLICITACAO")]
        public long IDStatusSolicitacao { get; set; }

        /// <summary>
        /// Descricao do Status da Solicitacao
        /// </summary>
        [Column("DESCRICAOSOLICITACAOSTATUS")]
        public string DescricaoSolicitacaoStatus { get; set; }

        /// <summary>
        /// Descricao do Servico associado com a Solicitacao
        /// </summary>
        [Column("DESCRICAOSERVICO")]
        public string DescricaoServico { get; set; }

        /// <summary>
        /// Descricao do Tipo de Criticidade associada a Solicitacao
        /// </summary>
        [Column("DESCRICAOTIPOCRITICIDADE")]
        public string DescricaoTipoCriticidade { get; set; }

        /// <summary>
        /// Id do Contato associado com a Solicitacao
        /// </summary>
        [Column("IDCONTATO")]
        public long? IDContato { get; set; }

        /// <summary>
        /// Nome do Contato do Parceiro associado a Solicitacao
        /// </summary>
        [Column("CONTATO")]
        public string Contato { get; set; }

        /// <summary>
        /// Id da Entidade de Prioridade da Negociacao
        /// </summary>
        [Column("IDSOLICITACAONIVELPRIORIZACAO")]
        public long IdSolicitacaoNivelPriorizacao { get; set; }

        /// <summary>
        /// Indica que o Usuario pode Seguir a Solicitacao
        /// </summary>
        [Column("SEGUIDOR")]
        public bool Seguidor { get; set; }

        /// <summary>
        /// Nome do Usuario que Atribuiu a Prioridade
        /// </summary>
        [Column("NOMEUSUARIO")]
        public string NomeUsuario { get; set; }

        /// <summary>
        /// Id da Solicitacao Origem
        /// </summary>
        [Column("IDSOLICITACAOORIGEM")]
        public long? IDSolicitacaoOrigem { get; set; }

        /// <summary>
        /// Descricao da Solicitacao de Origem
        /// </summary>
        [Column("DESCRICAOSOLICITACAOORIGEM")]
        public string DescricaoSolicitacaoOrigem { get; set; }

        /// <summary>
        /// Indica que a Solicitacao Requer uma Acao Corretiva
        /// </summary>
        [Column("REQUERACAOCORRETIVA")]
        public bool RequerAcaoCorretiva { get; set; }

        /// <summary>
        /// Indica que a Solicitacao Requer um Parceiro
        /// </summary>
        [Column("REQUERPARCEIRO")]
        public bool RequerParceiro { get; set; }

        /// <summary>
        /// Indica que a Solicitacao Requer um Contato
        /// </summary>
        [Column("REQUERCONTATO")]
        public bool RequerContato { get; set; }

        /// <summary>
        /// Indica que a Solicitacao Requer uma Quantidade de Produto
        /// </summary>
        [Column("REQUERPRODUTOQTD")]
        public bool RequerProdutoQtd { get; set; }

        /// <summary>
        /// Indica que a Solicitacao Requer um Lote
        /// </summary>
        [Column("REQUERLOTE")]
        public bool RequerLote { get; set; }

        /// <summary>
        /// Indica que a Solicitacao Requer a Nota Fiscal de Pedido
        /// </summary>
        [Column("REQUERNFPEDIDO")]
        public bool RequerNfPedido { get; set; }

        /// <summary>
        /// Indica que o Usuario que Atribuiu a Pessoa de Contato pode Editar a mesma
        /// </summary>
        [Column("EDITARCONTATO")]
        public bool EditarContato { get; set; }
    }

   
}
