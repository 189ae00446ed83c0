using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCAMPODEMONSTRATIVOPACOTEINSUMOS")]
    public class ConfiguradorCampoDemonstrativoPacoteInsumos : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCAMPODEMONSTRATIVOPACOTEINSUMOS")]
        public long IDConfiguradorCampoDemonstrativoPacoteInsumos { get; set; }
    }
}
