using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SSSOLICITACAO")]
    public class SSSolicitacao : SyncEntity
    {
        [Key] [Column("IDSSSOLICITACAO")]
        public long IDSSSolicitacao { get; set; }
        [NotMapped]
        public DateTime AgendaDataHoraFim { get; set; }
        [NotMapped]
        public DateTime AgendaDataHoraInicio { get; set; }
        [Column("AJUDANTEAUXILIAR")]
        public string AjudanteAuxiliar { get; set; }
        [Column("CAUSA")]
        public string Causa { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DESCRICAODASOLICITACAO")]
        public string DescricaoDaSolicitacao { get; set; }
        [Column("DIAGNOSTICO")]
        public string Diagnostico { get; set; }
        [Column("DOCUMENTODEORIGEM")]
        public string DocumentoDeOrigem { get; set; }
        [Column("ENDERECO")]
        public string Endereco { get; set; }
        [Column("IDCONTATO")]
        public long? IDContato { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDPOSTODETRABALHORESPONSAVEL")]
        public long? IDPostoDeTrabalhoResponsavel { get; set; }
        [Column("IDTIPODEATENDIMENTO")]
        public long? IDTipoDeAtendimento { get; set; }
        [Column("IDTIPOSDESOLICITACAODESERVICO")]
        public long? IDTiposDeSolicitacaoDeServico { get; set; }
        [NotMapped]
        public long? IDVeiculo { get; set; }
        [Column("IDFILIALINCLUSAO")]
        public long? Idfilialinclusao { get; set; }
        [Column("IDPRODUTOMAQUINA")]
        public long? Idprodutomaquina { get; set; }
        [NotMapped]
        public Local LocalEntidade { get; set; }
        [NotMapped]
        public Maquina MaquinaEntidade { get; set; }
        [Column("MAQUINAPARADA")]
        public SSSolicitacao_Sim_Nao? MaquinaParada { get; set; }
        [NotMapped]
        public Parceiro ParceiroEntidade { get; set; }
        [Column("PRIORIDADE")]
        public SSSolicitacao_Prioridade Prioridade { get; set; }
        [NotMapped]
        public List<SSServico> SSServicoLista { get; set; }
        [Column("SITUACAO")]
        public int? Situacao { get; set; }
        [Column("SS")]
        public string Ss { get; set; }
        [NotMapped]
        public TiposDeSolicitacaoDeServico TiposDeSolicitacaoDeServicoEntidade { get; set; }
        [Column("TRABALHOREALIZADO")]
        public string TrabalhoRealizado { get; set; }
        [NotMapped]
        public Veiculo VeiculoEntidade { get; set; }
    }
}
