using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.container;
using CRM.Entidades.sincronizador;
using Newtonsoft.Json;

namespace CRM.Entidades.entidades
{
    [Table("ATENDIMENTO")]
    public class Atendimento : SyncEntity
    {
        [Key] [Column("IDATENDIMENTO")]
        public long IDAtendimento { get; set; }
        [NotMapped]
        public string Contato { get; set; }
        [Column("DATAINICIO")]
        public DateTime DataInicio { get; set; }
        [Column("DATAULTIMAATUALIZACAO")]
        public DateTime? DataUltimaAtualizacao { get; set; }
        [Column("DATACADASTRO")]
        public DateTime Datacadastro { get; set; }
        [Column("ENDERECO")]
        public string Endereco { get; set; }
        [Column("IDFILIAL")]
        public long IDFilial { get; set; }
        [Column("IDGRUPODECOMPRA")]
        public long? IDGrupoDeCompra { get; set; }
        [Column("IDLEAD")]
        public long? IDLead { get; set; }
        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }
        [Column("IDPARCEIRO")]
        public long IDParceiro { get; set; }
        [Column("IDTIPODEATENDIMENTO")]
        public long? IDTipoDeAtendimento { get; set; }
        [Column("IDUSUARIOLOGIN")]
        public long? Idusuariologin { get; set; }
        [NotMapped]
        public string LocalDescricao { get; set; }
        [Column("NUMEROORDEMSERVICO")]
        public string NumeroOrdemServico { get; set; }
        [NotMapped]
        public Parceiro ParceiroEntidade { get; set; }
        [NotMapped]
        public TipoDeAtendimento TipoDeAtendimentoEntidade { get; set; }
        [Column("ALTITUDE")]
        public string altitude { get; set; }
        [Column("ASSINATURA")]
        public string assinatura { get; set; }
        [Column("DATAFIM")]
        public DateTime? dataFim { get; set; }
        [NotMapped]
        public string descricao { get; set; }
        [Column("HORAFIM")]
        public string horaFim { get; set; }
        [Column("HORAINICIO")]
        public string horaInicio { get; set; }
        [NotMapped]
        public long id { get; set; }
        [NotMapped] [JsonIgnore]
        public long idParceiro { get => IDParceiro; set => IDParceiro = value; }
        [Column("IDUSUARIO")]
        public long idUsuario { get; set; }
        [Column("IDVIAGEM")]
        public long? idViagem { get; set; }
        [Column("LATITUDE")]
        public string latitude { get; set; }
        [Column("LONGITUDE")]
        public string longitude { get; set; }
        [NotMapped]
        public bool novo { get; set; }
        [NotMapped]
        public AtendimentoOtherData otherdata { get; set; }
        [Column("STATUSGPS")]
        public string statusgps { get; set; }
    }
}
