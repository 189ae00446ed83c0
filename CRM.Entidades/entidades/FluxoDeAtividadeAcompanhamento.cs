using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FLUXODEATIVIDADEACOMPANHAMENTO")]
    public class FluxoDeAtividadeAcompanhamento : SyncEntity
    {
        [Key] [Column("IDFLUXODEATIVIDADEACOMPANHAMENTO")]
        public long IDFluxoDeAtividadeAcompanhamento { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDFLUXODEATIVIDADE")]
        public long IDFluxoDeAtividade { get; set; }
        [Column("IDPARCEIRO")]
        public long IDParceiro { get; set; }
        [Column("IDPROPRIEDADE")]
        public long? IDPropriedade { get; set; }
        [Column("IDSAFRA")]
        public long? IDSafra { get; set; }
        [Column("IDTALHAOFISICO")]
        public long? IDTalhaoFisico { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long? IDUsuarioCadastro { get; set; }
        [Column("ORIGEM")]
        public string Origem { get; set; }
        [NotMapped]
        public Propriedade PropriedadeEntidade { get; set; }
        [NotMapped]
        public Safra SafraEntidade { get; set; }
        [Column("SITUACAO")]
        public FluxoDeAtividadeAcompanhamentoSituacao Situacao { get; set; }
        [NotMapped]
        public Talhaofisico TalhaofisicoEntidade { get; set; }
        [NotMapped]
        public Vinculoimobiliario Vinculoimobiliario { get; set; }
    }
}
