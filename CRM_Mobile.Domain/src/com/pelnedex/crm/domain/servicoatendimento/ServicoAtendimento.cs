/*
 * Represents one service performed during an attendance, read through SQLite-net. It holds the
 * service and its settings, when and where it happened, the partner and user involved, and a
 * signature blob. It also keeps descriptive texts for the property, class, location, branch, crop
 * season and service. Images attach through two lists of ServicoAtendimentoImagem, whose
 * idServicoAtendimento points back to this key, and a public list field holds VisitasObrigatorias
 * entries. SOLMERA repeats a subset of these columns under the same names. Unattributed properties
 * map under their own names, and ToString shows the service description.
 */
using System;
using System.Collections.Generic;
using SQLite;

using com.pelnedex.crm.domain.servicoatendimentoimagem;

namespace com.pelnedex.crm.domain.servicoatendimento
{
    public class ServicoAtendimento
    {

        /// <summary>
        /// Nullable, so an instance can exist before it has a key.
        /// </summary>
        [SQLite.PrimaryKey, SQLite.Column("IDSERVICOATENDIMENTO")]
        public long?  idServicoAtendimento { get; set; }


        [SQLite.Column("IDSERVICO")]
        public long idServico { get; set; }
        
        [SQLite.Column("OBSERVACAO")]
        public string observacao { get; set; }


        [SQLite.Column("IDATENDIMENTO")]
        public long? idAtendimento { get; set; }

        [SQLite.Column("DATAATENDIMENTO")]
        public DateTime? dataAtendimento { get; set; }

        [SQLite.Column("CONTATO")]
        public string contatoAtendimento { get; set; }

        [SQLite.Column("HORAATENDIMENTO")]
        public string horaAtendimento { get; set; }

        /// <summary>
        /// Coordinates are nullable decimals here but strings in ServicoAtendimentoImagem, so
        /// copying them between the two needs a number-to-text conversion.
        /// </summary>
        [SQLite.Column("LATITUDE")]
        public decimal? latitude { get; set; }

        [SQLite.Column("LONGITUDE")]
        public decimal? longitude { get; set; }

        [SQLite.Column("IDPROPRIEDADE")]
        public long? idPropriedade { get; set; }

        [SQLite.Column("IDCLASSEDESERVICO")]
        public long? idClasseDeServico { get; set; }

        [SQLite.Column("IDVINCULOIMOBILIARIO")]
        public long? idVinculoImobiliario { get; set; }

        [SQLite.Column("IDLOCAL")]
        public long? idLocal { get; set; }

        /// <summary>
        /// Non-nullable int, so when no column fills it the value is 0.
        /// </summary>
        [SQLite.Column("QUANTIDADEIMAGEMOBRIGATORIA")]
        public int QuantidaDeImagemObrigatoria { get; set; }
        
        
        [SQLite.Column("IDSAFRA")]
        public long? idSafra { get; set; }

        [SQLite.Column("TEMPO")]
        public string tempo { get; set; }

        /// <summary>
        /// CHECK and UPDATE are SQLite keywords, so hand-written SQL that names these columns has
        /// to quote them.
        /// </summary>
        [SQLite.Column("CHECK")]
        public Boolean check { get; set; }

        [SQLite.Column("REQUERSAFRA")]
        public Boolean requerSafra { get; set; }

        [SQLite.Column("ACAO_CORRETIVA")]
        public Boolean acao_corretiva { get; set; }

        [SQLite.Column("REQUEROPORTUNIDADE")]
        public Boolean requerOportunidade { get; set; }

        [SQLite.Column("LEIDOBEM")]
        public Boolean leidobem { get; set; }

        [SQLite.Column("ICONE")]
        public string icone { get; set; }


        [SQLite.Column("IDTIPOATENDIMENTO")]
        public long? idTipoatendimento { get; set; }

        [SQLite.Column("TIPOATENDIMENTO_DESCRICAO")]
        public string tipoatendimento_descricao { get; set; }

        [SQLite.Column("PROPRIEDADE_DESCRICAO")]
        public string propriedade_descricao { get; set; }

        [SQLite.Column("CLASSE_DESCRICAO")]
        public string classe_descricao { get; set; }


        [SQLite.Column("DESCPROPRIEDADE")]
        public string descpropriedade { get; set; }


        [SQLite.Column("LOCAL_DESCRICAO")]
        public string local_descricao { get; set; }

        [SQLite.Column("DESCRICAOFILIAL")]
        public string descricaofilial { get; set; }

        [SQLite.Column("SAFRA_DESCRICAO")]
        public string safra_descricao { get; set; }


        [SQLite.Column("SERVICO_DESCRICAO")]
        public string servico_descricao { get; set; }

        [SQLite.Column("UPDATE")]
        public Boolean update { get; set; }

        [SQLite.Column("ATIVO")]
        public Boolean servicoAtivo { get; set; }


        [SQLite.Column("IDPARCEIRO")]
        public long? idParceiro {get;set;}

        [SQLite.Column("PARCEIRO_NOME")]
        public string parceiro_nome {get;set;}

        [SQLite.Column("IDUSUARIO")]
        public long? idUsuario {get;set;}
        
        [SQLite.Column("USUARIO_NOME")]
        public string usuario_nome {get;set;}

        [SQLite.Column("TELEFONE")]
        public string telefone {get;set;}

        [SQLite.Column("ENDERECO")]
        public string endereco {get;set;}

        [SQLite.Column("BAIRRO")]
        public string bairro {get;set;}

        [SQLite.Column("CEP")]
        public string cep {get;set;}

        [SQLite.Column("CIDADE_DESCRICAO")]
        public string cidade_descricao {get;set;}

        [SQLite.Column("UF_DESCRICAO")]
        public string uf_descricao {get;set;}

        [SQLite.Column("UF_SIGLA")]
        public string uf_sigla {get;set;}


        [SQLite.Column("CULTURA_DESCRICAO")]
        public string cultura_descricao { get; set; }

        [SQLite.Column("IDOPORTUNIDADE_SERVICO")]
        public long? IDOportunidade_Servico { get; set; }

        /// <summary>
        /// The signature is kept as raw bytes, stored as a blob, and is null when the row has none.
        /// </summary>
        [SQLite.Column("ASSINATURA")]
        public Byte[] assinatura { get; set; }

        [SQLite.Column("DATAPROXIMAVISITA")]
        public DateTime? dataProximaVisita { get; set; }

        /// <summary>
        /// These are two separate image lists with no Column attribute; nothing here keeps them in
        /// step, so a change to one does not show in the other.
        /// </summary>
        public List<ServicoAtendimentoImagem> listServicoAtendimentoImagem { get; set; }

        public List<ServicoAtendimentoImagem> listServicoAtendimentoImagemSalvos { get; set; }

        /// <summary>
        /// Each bound is nullable, so null means no limit value was supplied, which differs from a
        /// limit of zero.
        /// </summary>
        [SQLite.Column("MINIMOCARACTERESOBSERVACAO")]
        public int? minimoCaracteresObservacao { get; set; }

        [SQLite.Column("MAXIMOCARACTERESOBSERVACAO")]
        public int? maximoCaracteresObservacao { get; set; }

        [SQLite.Column("MINIMOCARACTERESIMAGEM")]
        public int? minimoCaracteresImagem { get; set; }

        [SQLite.Column("MAXIMOCARACTERESIMAGEM")]
        public int? maximoCaracteresImagem { get; set; }

        [SQLite.Column("TIPOPARCEIRODESCRICAO")]
        public String TipoParceiroDescricao { get; set; }

        [SQLite.Column("REQUERTEMPO")]
        public Boolean RequerTempo { get; set; }

        [SQLite.Column("ENVIAREMAIL")]
        public Boolean EnviarEmail { get; set; }

        [SQLite.Column("HABILITARMSGNOVAOPORTUNIDADE")]
        public Boolean HabilitarMsgNovaOportunidade { get; set; }

        [SQLite.Column("QUILOMETRAGEM")]
        public decimal? Quilometragem { get; set; }

        [SQLite.Column("REQUERQUILOMETRAGEM")]
        public Boolean RequerQuilometragem { get; set; }

        [SQLite.Column("REGISTROCONSELHO")]
        public string RegistroConselho { get; set; }

        [SQLite.Column("QUANTIDADEEXECUTADOS")]
        public int QuantidadeExecutados { get; set; }

        [SQLite.Column("PARACOBRANCA")]
        public int ParaCobranca { get; set; }

        /// <summary>
        /// Pedido and the properties below it carry no Column attribute and map under their own
        /// names.
        /// </summary>
        public string Pedido { get; set; }

        //Exclusivo do Aplicativo
        public Boolean alterado { get; set; }
        /// <summary>
        /// alterado, excluido and novo are independent booleans, so any mix can be set at once, all
        /// three true included.
        /// </summary>
        public Boolean excluido { get; set; }
        public Boolean novo { get; set; }


        /// <summary>
        /// Both IDs start at -1 rather than the long default of 0.
        /// </summary>
        public long idFluxoDeAtividadeAcompanhamento { get; set; } = -1L;
        public long idFluxoDeAtividadeEtapa { get; set; } = -1L;


        /// <summary>
        /// This is a public field rather than a property, so SQLite-net, which maps properties,
        /// leaves it out. It starts as an empty list and is not null until it is reassigned.
        /// </summary>
        public List<CRM_Mobile.Domain.com.pelnedex.cm.domain.atendimento.VisitasObrigatorias> listServicosVisitasObrigatorias = new List<CRM_Mobile.Domain.com.pelnedex.cm.domain.atendimento.VisitasObrigatorias>();

        /// <summary>
        /// Returns servico_descricao, so list displays show the service name, or null if it was not
        /// loaded.
        /// </summary>
        public override string ToString()
        {
            return servico_descricao;
        }

    }

}
