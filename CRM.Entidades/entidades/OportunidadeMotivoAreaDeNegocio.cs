using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("OPORTUNIDADEMOTIVOAREADENEGOCIO")]
    public class OportunidadeMotivoAreaDeNegocio : SyncEntity
    {
        [Key] [Column("IDOPORTUNIDADEMOTIVOAREADENEGOCIO")]
        public long IDOportunidadeMotivoAreaDeNegocio { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDAREADENEGOCIO")]
        public long? IDAreaDeNegocio { get; set; }
        [Column("IDOPORTUNIDADEMOTIVO")]
        public long? IDOportunidadeMotivo { get; set; }
    }
}
