using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FLUXODEATIVIDADEACOMPANHAMENTOHISTORICO")]
    public class FluxoDeAtividadeAcompanhamentoHistorico : SyncEntity
    {
        [Key] [Column("IDFLUXODEATIVIDADEACOMPANHAMENTOHISTORICO")]
        public long IDFluxoDeAtividadeAcompanhamentoHistorico { get; set; }
        [Column("DATAHORA")]
        public DateTime? DataHora { get; set; }
        [Column("IDFLUXODEATIVIDADEACOMPANHAMENTO")]
        public long? IDFluxoDeAtividadeAcompanhamento { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
    }
}
