using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCAMPODEMONSTRATIVOAVALIACAO")]
    public class ConfiguradorCampoDemonstrativoAvaliacao : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCAMPODEMONSTRATIVOAVALIACAO")]
        public long IDConfiguradorCampoDemonstrativoAvaliacao { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDCONFIGURADORCAMPODEMONSTRATIVO")]
        public long? IDConfiguradorCampoDemonstrativo { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
    }
}
