using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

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
