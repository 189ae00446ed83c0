using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORICMS")]
    public class ConfiguradorICMS : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORICMS")]
        public long IDConfiguradorICMS { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDESTADODESTINO")]
        public long? IDEstadoDestino { get; set; }
        [Column("IDESTADOORIGEM")]
        public long? IDEstadoOrigem { get; set; }
        [Column("TIPOCONTRIBUINTE")]
        public int? TipoContribuinte { get; set; }
        [Column("TIPOICMS")]
        public int? TipoICMS { get; set; }
    }
}
