using System;
using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    /// <summary>
    /// Sales opportunity of a partner in a funnel stage. The list queries also bring one row per
    /// product and pending service (the *OportunidadeProduto and *Servicoatendimento columns), which
    /// the repository folds into Produtos and ServicosAtendimento.
    /// </summary>
    public class Oportunidade
    {
        [PrimaryKey, Column("IDOPORTUNIDADE")]
        public long IDOportunidade { get; set; }

        [Column("IDPARCEIRO")]
        public long IDParceiro { get; set; }

        [Column("PARCEIRO")]
        public string NomeParceiro { get; set; }

        [Column("IDCONTATO")]
        public long? IDContato { get; set; }

        [Column("CONTATO")]
        public string NomeContato { get; set; }

        [Column("EMAILCONTATO")]
        public string EmailContato { get; set; }

        [Column("TELEFONECONTATO")]
        public string TelefoneContato { get; set; }

        [Column("IDOPORTUNIDADE_FUNIL")]
        public long IDOportunidade_Funil { get; set; }

        [Column("FUNIL")]
        public string Funil { get; set; }

        [Column("IDOPORTUNIDADE_FUNIL_ETAPA")]
        public long IDOportunidade_Funil_Etapa { get; set; }

        [Column("ETAPA")]
        public string NomeEtapa { get; set; }

        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Column("VALOR")]
        public decimal? Valor { get; set; }

        [Column("DATAHORA")]
        public DateTime? DataCriacao { get; set; }

        [Column("DATAFECHAMENTOESPERADA")]
        public DateTime? DataFechamentoEsperada { get; set; }

        [Column("SITUACAO")]
        public int Situacao { get; set; }

        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }

        [Column("USUARIO")]
        public string NomeResponsavel { get; set; }

        [Column("PERC_PROBABILIDADE_FECHAMENTO")]
        public decimal? ProbabilidadeDeFechamento { get; set; }

        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }

        [Column("LOCAL")]
        public string NomeLocal { get; set; }

        [Column("LOCAL_ENDERECO")]
        public string EnderecoLocal { get; set; }

        [Column("DATAPREVISAODEFATURAMENTO")]
        public DateTime? DataPrevisaoFaturamento { get; set; }

        [Column("IDOPORTUNIDADE_TIPO_STATUS")]
        public long? IDOportunidade_Tipo_Status { get; set; }

        [Column("DATAOPORTUNIDADE_TIPO_STATUS")]
        public DateTime? DataTipoStatus { get; set; }

        [Column("IDTIPOORIGEMCLIENTEOPORTUNIDADE")]
        public long? IDTipoOrigemClienteOportunidade { get; set; }

        [Column("MOEDA")]
        public string Moeda { get; set; }

        [Column("CAMBIO")]
        public decimal? Cambio { get; set; }

        [Column("CODIGO")]
        public string Codigo { get; set; }

        [Column("TIPODEMAQUINA")]
        public long? TipoDeMaquina { get; set; }

        [Column("DATAOPORTUNIDADEGANHA")]
        public DateTime? DataOportunidadeGanha { get; set; }

        [Column("DATAOPORTUNIDADEPERDIDA")]
        public DateTime? DataOportunidadePerdida { get; set; }

        [Column("IDOPORTUNIDADETERMOMETRO")]
        public long? IDOportunidadeTermometro { get; set; }

        [Column("VENDADIRETAFABRICA")]
        public long? VendaDiretaFabrica { get; set; }

        [Column("IDMOTIVOCOMPRAOBJECAO")]
        public long? IDMotivoCompraObjecao { get; set; }

        [Column("IDREVENDA")]
        public long? IDRevenda { get; set; }

        [Column("REVENDA")]
        public string NomeRevenda { get; set; }

        [Column("TELEFONEVENDEDORREVENDA")]
        public string TelefoneVendedorRevenda { get; set; }

        [Column("VENDEDORREVENDA")]
        public string VendedorRevenda { get; set; }

        /// <summary>
        /// Client, site and contact the screen loads or builds for the opportunity; empty objects
        /// until then, so their fields can be read and filled.
        /// </summary>
        [Ignore]
        public com.pelnedex.crm.domain.parceiro.Parceiro Parceiro { get; set; } = new com.pelnedex.crm.domain.parceiro.Parceiro();

        [Ignore]
        public com.pelnedex.crm.domain.local.Local Local { get; set; } = new com.pelnedex.crm.domain.local.Local();

        [Ignore]
        public com.pelnedex.crm.domain.contato.Contato Contato { get; set; } = new com.pelnedex.crm.domain.contato.Contato();

        /// <summary>
        /// Reseller partner, when the opportunity has one.
        /// </summary>
        [Ignore]
        public com.pelnedex.crm.domain.parceiro.Parceiro Revenda { get; set; }

        /// <summary>
        /// CPF or CNPJ of a reseller typed in instead of chosen from the partners.
        /// </summary>
        public string RevendaCPFCNPJ { get; set; }

        public string EmailVendedorRevenda { get; set; }

        /// <summary>
        /// Total value of the opportunity's products, worked out by the screen.
        /// </summary>
        [Ignore]
        public decimal? ValorUnitario { get; set; }

        /// <summary>
        /// Description followed by the situation's name, e.g. "Trator - Ganha".
        /// </summary>
        [Ignore]
        public string DescricaoComSituacao
        {
            get
            {
                return Descricao + " - " + ((enumSituacaoOportunidade)Situacao).ToString();
            }
        }

        /// <summary>
        /// Values of the extension fields (by nomenclature) and of the custom fields (by alias)
        /// the screen shows for the opportunity.
        /// </summary>
        [Ignore]
        public System.Collections.Generic.List<OportunidadeExtensao> Extensoes { get; set; }

        [Ignore]
        public System.Collections.Generic.List<OportunidadeCampoCustomizavel> CamposCustomizaveis { get; set; }

        /// <summary>
        /// Why the opportunity was not closed, when it was lost.
        /// </summary>
        [Ignore]
        public CRM_Mobile.Domain.com.pelnedex.cm.domain.oportunidade.OportunidadeMotivoNaoFechamento MotivoNaoFechamento { get; set; }

        [Column("IDOPORTUNIDADE_MOTIVO")]
        public long? IDOportunidade_Motivo { get; set; }

        [Column("MOTIVO")]
        public string NomeMotivoNaoFechamento { get; set; }

        [Column("DESCRICAOMOTIVONAOFECHAMENTO")]
        public string DescricaoMotivoNaoFechamento { get; set; }

        [Column("GRAUDEINFLUENCIA")]
        public string GrauDeInfluencia { get; set; }

        [Column("DIASTOLERANCIA")]
        public int? DiasTolerancia { get; set; }

        [Column("POSSUIMAQUINAUSADA")]
        public bool PossuiMaquinaUsada { get; set; }

        [Column("IDOPORTUNIDADESERVICOATENDIMENTO")]
        public long? idOportunidadeServicoatendimento { get; set; }

        [Column("ICONESERVICOATENDIMENTO")]
        public string iconeServicoAtendimento { get; set; }

        [Column("IDOPORTUNIDADEOPORTUNIDADEPRODUTO")]
        public long? idOportunidadeOportunidadeProduto { get; set; }

        [Column("IDOPORTUNIDADE_PRODUTO")]
        public long? idOportunidadeProduto { get; set; }

        [Column("IDPRODUTOOPORTUNIDADEPRODUTO")]
        public long? idProdutoOportunidadeProduto { get; set; }

        [Column("CODIGOOPORTUNIDADEPRODUTO")]
        public string codigoOportunidadeProduto { get; set; }

        [Column("IDTABELAPRECOOPORTUNIDADEPRODUTO")]
        public long? idTabelaPrecoOportunidadeProduto { get; set; }

        [Column("PRODUTO")]
        public string Produto { get; set; }

        [Column("QUANTIDADEOPORTUNIDADEPRODUTO")]
        public decimal? quantidadeOportunidadeProduto { get; set; }

        [Column("SIGLAOPORTUNIDADEPRODUTO")]
        public string siglaOportunidadeProduto { get; set; }

        [Column("VALOROPORTUNIDADEPRODUTO")]
        public decimal? valorOportunidadeProduto { get; set; }

        [Ignore]
        public System.Collections.Generic.List<Oportunidade_Produto> Produtos { get; set; } = new System.Collections.Generic.List<Oportunidade_Produto>();

        [Ignore]
        public System.Collections.Generic.List<OportunidadeMaquina> Maquinas { get; set; }

        [Ignore]
        public System.Collections.Generic.List<com.pelnedex.crm.domain.servicoatendimento.ServicoAtendimento> ServicosAtendimento { get; set; }
        public override string ToString() => DescricaoComSituacao;
    }
}
