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
        [Column("IDCONFIGURADORCAMPODEMONSTRATIVO")]
        public long? IDConfiguradorCampoDemonstrativo { get; set; }
        [Column("IDPERFILACESSOWEB")]
        public long? IDPerfilAcessoWEB { get; set; }
    }
}
