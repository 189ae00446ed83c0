using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOMAQUINAAPLICADA")]
    public class AvaliacaoMaquinaAplicada : SyncEntity
    {
        [Key] [Column("IDAVALIACAOMAQUINAAPLICADA")]
        public long IDAvaliacaoMaquinaAplicada { get; set; }
        [NotMapped]
        public AvaliacaoTecnicaAplicada AvaliacaoTecnicaAplicada { get; set; }
        [Column("CODIGO")]
        public int Codigo { get; set; }
        [NotMapped]
        public ConfiguradorAvaliacao ConfiguradorAvaliacaoEntidade { get; set; }
        [NotMapped]
        public DateTime DataAvaliacao { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATAHORAULTIMAALTERACAO")]
        public DateTime? DataHoraUltimaAlteracao { get; set; }
        [NotMapped]
        public string DescricaoConfigurador { get; set; }
        [NotMapped]
        public Filial Filial { get; set; }
        [Column("IDCONFIGURADORAVALIACAO")]
        public long IDConfiguradorAvaliacao { get; set; }
        [Column("IDETAPA")]
        public long IDEtapa { get; set; }
        [Column("IDFILIAL")]
        public long IDFilial { get; set; }
        [Column("IDMAQUINA")]
        public long IDMaquina { get; set; }
        [Column("IDPARCEIRO")]
        public long IDParceiro { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [NotMapped]
        public Local Local { get; set; }
        [NotMapped]
        public Maquina MaquinaEntidade { get; set; }
        [NotMapped]
        public Parceiro Parceiro { get; set; }
        [Column("SITUACAO")]
        public AvaliacaoMaquinaSituacao Situacao { get; set; }
        [NotMapped]
        public Usuario UsuarioEntidade { get; set; }
        [NotMapped]
        public decimal ValorMaquina { get; set; }
        [NotMapped]
        public string Vigente { get; set; }
    }
}
