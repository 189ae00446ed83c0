using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO")]
    public class ConfiguradorGestaoOportunidadesDataFechamento : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO")]
        public long IDConfiguradorGestaoOportunidadesDataFechamento { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("FORMATODATA")]
        public string FormatoData { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("NOMENCLATURA")]
        public string Nomenclatura { get; set; }
    }
}
