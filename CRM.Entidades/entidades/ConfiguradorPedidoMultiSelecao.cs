using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORPEDIDOMULTISELECAO")]
    public class ConfiguradorPedidoMultiSelecao : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORPEDIDOMULTISELECAO")]
        public long IDConfiguradorPedidoMultiSelecao { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [NotMapped]
        public List<ConfiguradorPedidoMultiSelecaoIrrigacao> ListIrrigacao { get; set; }
        [NotMapped]
        public List<ConfiguradorPedidoMultiSelecaoPrevisaoEntrega> ListPrevisaoEntrega { get; set; }
        [NotMapped]
        public List<ConfiguradorPedidoMultiSelecaoReceituarioAgronomico> ListReceituarioAgronomico { get; set; }
        [NotMapped]
        public List<TipoDeOrdem> ListTipoDeOrdem { get; set; }
        [NotMapped]
        public List<TipoDeVenda> ListTipoDeVenda { get; set; }
    }
}
