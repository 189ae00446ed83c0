using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO")]
    public class ConfiguradorGestaoOportunidadesDataFechamento : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO")]
        public long IDConfiguradorGestaoOportunidadesDataFechamento { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("FORMATODATA")]
        public FormatoData FormatoData { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("NOMENCLATURA")]
        public string Nomenclatura { get; set; }
        /// <summary>Most days ahead of registration the expected closing date may be set.</summary>
        [Column("PRAZOMAXIMOCADASTRO")]
        public int? PrazoMaximoCadastro { get; set; }
    }
}
