using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICAEXIBICAO")]
    public class ConfiguradorGestaoOportunidadesVendaDiretaFabricaExibicao : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICAEXIBICAO")]
        public long IDConfiguradorGestaoOportunidadesVendaDiretaFabricaExibicao { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
    }
}
