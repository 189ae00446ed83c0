using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORGESTAOOPORTUNIDADESMOTIVOCOMPRAOBJECAO")]
    public class ConfiguradorGestaoOportunidadesMotivoCompraObjecao : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORGESTAOOPORTUNIDADESMOTIVOCOMPRAOBJECAO")]
        public long IDConfiguradorGestaoOportunidadesMotivoCompraObjecao { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDOPORTUNIDADEFUNIL")]
        public long? IDOportunidadeFunil { get; set; }
        [Column("IDOPORTUNIDADEFUNILETAPA")]
        public long? IDOportunidadeFunilEtapa { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
    }
}
