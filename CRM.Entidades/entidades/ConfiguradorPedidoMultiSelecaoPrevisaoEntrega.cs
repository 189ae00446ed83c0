using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORPEDIDOMULTISELECAOPREVISAOENTREGA")]
    public class ConfiguradorPedidoMultiSelecaoPrevisaoEntrega : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORPEDIDOMULTISELECAOPREVISAOENTREGA")]
        public long IDConfiguradorPedidoMultiSelecaoPrevisaoEntrega { get; set; }
        [NotMapped]
        public DateTime? DataFimVigencia { get; set; }
        [Column("IDCONFIGURADORPEDIDOMULTISELECAO")]
        public long? IDConfiguradorPedidoMultiSelecao { get; set; }
        [NotMapped]
        public List<long> ListIDClassesHierarquiaInferiores { get; set; }
        [Column("OBRIGATORIEDADE")]
        public ConfiguracaoPedidoMultiSelecao Obrigatoriedade { get; set; }
    }
}
