using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA")]
    public class ConfiguradorGestaoOportunidadesVendaDiretaFabrica : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA")]
        public long IDConfiguradorGestaoOportunidadesVendaDiretaFabrica { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("NOMENCLATURA")]
        public string Nomenclatura { get; set; }
    }
}
