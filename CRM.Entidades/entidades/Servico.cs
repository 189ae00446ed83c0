using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SERVICO")]
    public class Servico : SyncEntity
    {
        [Key] [Column("IDSERVICO")]
        public long idservico { get; set; }
        [Column("ACAO_CORRETIVA")]
        public bool Acao_Corretiva { get; set; }
        [Column("ATIVIDADEGERENCIAL")]
        public string Atividadegerencial { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [NotMapped]
        public DateTime? DataHoraFim { get; set; }
        [NotMapped]
        public DateTime? DataHoraInicio { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("ENVIAREMAIL")]
        public string EnviarEmail { get; set; }
        [Column("EXIBEEMRELATORIOS")]
        public bool? Exibeemrelatorios { get; set; }
        [Column("GERARAGENDA")]
        public string Geraragenda { get; set; }
        [Column("HABILITARMSGNOVAOPORTUNIDADE")]
        public bool? HabilitarMsgNovaOportunidade { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("IDSSSERVICO")]
        public long? IDSSServico { get; set; }
        [Column("IDSSSOLICITACAO")]
        public long? IDSSSolicitacao { get; set; }
        [Column("ICONE")]
        public string Icone { get; set; }
        [Column("IDADICIONAL")]
        public long? Idadicional { get; set; }
        [Column("ILIKE")]
        public string Ilike { get; set; }
        [Column("JUSTIFICATIVANAOATIVIDADE")]
        public string Justificativanaoatividade { get; set; }
        [Column("LEIDOBEM")]
        public string Leidobem { get; set; }
        [Column("MARKETINGREEMBOLSAVEL")]
        public string Marketingreembolsavel { get; set; }
        [Column("MAXIMOCARACTERESIMAGEM")]
        public string Maximocaracteresimagem { get; set; }
        [Column("MAXIMOCARACTERESOBSERVACAO")]
        public string Maximocaracteresobservacao { get; set; }
        [Column("MINIMOCARACTERESIMAGEM")]
        public string Minimocaracteresimagem { get; set; }
        [Column("MINIMOCARACTERESOBSERVACAO")]
        public string Minimocaracteresobservacao { get; set; }
        [Column("PESO")]
        public decimal? Peso { get; set; }
        [Column("QUANTIDADEIMAGEMOBRIGATORIA")]
        public decimal? QuantidaDeImagemObrigatoria { get; set; }
        [Column("REQUERASSINATURA")]
        public bool RequerAssinatura { get; set; }
        [Column("REQUERQUILOMETRAGEM")]
        public bool? RequerQuilometragem { get; set; }
        [Column("REQUERSAFRA")]
        public bool? RequerSafra { get; set; }
        [Column("REQUERTEMPO")]
        public bool? RequerTempo { get; set; }
        [Column("REQUEROPORTUNIDADE")]
        public bool? Requeroportunidade { get; set; }
        [Column("SV")]
        public string Sv { get; set; }
        public override string ToString() => Descricao;
    }
}
