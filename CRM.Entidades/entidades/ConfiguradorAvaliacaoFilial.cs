using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORAVALIACAOFILIAL")]
    public class ConfiguradorAvaliacaoFilial : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORAVALIACAOFILIAL")]
        public long IDConfiguradorAvaliacaoFilial { get; set; }
        [Column("IDCONFIGURADORAVALIACAO")]
        public long? IDConfiguradorAvaliacao { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDTIPOAVALIACAO")]
        public long? IDTipoAvaliacao { get; set; }
        [NotMapped]
        public List<ConfiguradorAvaliacaoFilialUsuario> ListConfiguradorAvaliacaoComercialFilialUsuario { get; set; }
        [NotMapped]
        public List<ConfiguradorAvaliacaoFilialUsuario> ListConfiguradorAvaliacaoFinanceiraFilialUsuario { get; set; }
        [NotMapped]
        public List<ConfiguradorAvaliacaoFilialUsuario> ListConfiguradorAvaliacaoTecnicaFilialUsuario { get; set; }
    }
}
