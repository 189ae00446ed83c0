using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORPEDIDOMULTISELECAO")]
    public class ConfiguradorPedidoMultiSelecao : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORPEDIDOMULTISELECAO")]
        public long IDConfiguradorPedidoMultiSelecao { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [NotMapped]
        public List<object> ListIrrigacao { get; set; }
        [NotMapped]
        public List<object> ListPrevisaoEntrega { get; set; }
        [NotMapped]
        public List<object> ListReceituarioAgronomico { get; set; }
        [NotMapped]
        public List<object> ListTipoDeOrdem { get; set; }
        [NotMapped]
        public List<object> ListTipoDeVenda { get; set; }
    }
}
