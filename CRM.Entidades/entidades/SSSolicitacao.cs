using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SSSOLICITACAO")]
    public class SSSolicitacao : SyncEntity
    {
        [Key] [Column("IDSSSOLICITACAO")]
        public long IDSSSolicitacao { get; set; }
        [Column("AGENDADATAHORAFIM")]
        public DateTime AgendaDataHoraFim { get; set; }
        [Column("AGENDADATAHORAINICIO")]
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
        [Column("IDPOSTODETRABALHORESPONSAVEL")]
        public long? IDPostoDeTrabalhoResponsavel { get; set; }
        [Column("IDVEICULO")]
        public long IDVeiculo { get; set; }
        [NotMapped]
        public Local LocalEntidade { get; set; }
        [NotMapped]
        public Maquina MaquinaEntidade { get; set; }
        [Column("MAQUINAPARADA")]
        public decimal MaquinaParada { get; set; }
        [NotMapped]
        public Parceiro ParceiroEntidade { get; set; }
        [Column("PRIORIDADE")]
        public decimal Prioridade { get; set; }
        [NotMapped]
        public List<SSServico> SSServicoLista { get; set; }
        [NotMapped]
        public TiposDeSolicitacaoDeServico TiposDeSolicitacaoDeServicoEntidade { get; set; }
        [Column("TRABALHOREALIZADO")]
        public string TrabalhoRealizado { get; set; }
        [NotMapped]
        public Veiculo VeiculoEntidade { get; set; }
    }
}
