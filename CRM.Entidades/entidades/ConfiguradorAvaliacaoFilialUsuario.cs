using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORAVALIACAOFILIALUSUARIO")]
    public class ConfiguradorAvaliacaoFilialUsuario : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORAVALIACAOFILIALUSUARIO")]
        public long IDConfiguradorAvaliacaoFilialUsuario { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDCONFIGURADORAVALIACAO")]
        public long? IDConfiguradorAvaliacao { get; set; }
        [Column("IDCONFIGURADORAVALIACAOFILIAL")]
        public long? IDConfiguradorAvaliacaoFilial { get; set; }
        [Column("IDTIPOAVALIACAO")]
        public long? IDTipoAvaliacao { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("NOTIFICAR")]
        public string Notificar { get; set; }
    }
}
