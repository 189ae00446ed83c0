using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FLUXODEATIVIDADEPERFILACESSO")]
    public class FluxoDeAtividadePerfilAcesso : SyncEntity
    {
        [Key] [Column("IDFLUXODEATIVIDADEPERFILACESSO")]
        public long IDFluxoDeAtividadePerfilAcesso { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDFLUXODEATIVIDADE")]
        public long? IDFluxoDeAtividade { get; set; }
        [Column("IDPERFILACESSOWEB")]
        public long? IDPerfilAcessoWEB { get; set; }
    }
}
