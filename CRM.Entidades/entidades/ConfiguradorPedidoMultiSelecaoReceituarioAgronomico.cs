using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORPEDIDOMULTISELECAORECEITUARIOAGRONOMICO")]
    public class ConfiguradorPedidoMultiSelecaoReceituarioAgronomico : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORPEDIDOMULTISELECAORECEITUARIOAGRONOMICO")]
        public long IDConfiguradorPedidoMultiSelecaoReceituarioAgronomico { get; set; }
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
