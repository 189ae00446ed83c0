using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO")]
    public class PVConfiguradorTipoNegociacaoVinculoTipoNegociacao : SyncEntity
    {
        [Key] [Column("IDPVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO")]
        public long IDPVConfiguradorTipoNegociacaoVinculoTipoNegociacao { get; set; }
        [Column("CHAVEERP")]
        public string ChaveErp { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDPVCONFIGURADORTIPONEGOCIACAO")]
        public long IDPVConfiguradorTipoNegociacao { get; set; }
        [Column("IDPVTIPODENEGOCIACAO")]
        public long IDPVTipoDeNegociacao { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("INFORMACAOADICIONALPEDIDO")]
        public string InformacaoAdicionalPedido { get; set; }
        [Column("LAYOUTIMPRESSAOPEDIDO")]
        public string LayoutImpressaoPedido { get; set; }
        [Column("LAYOUTIMPRESSAOPEDIDOEMPRESA")]
        public string LayoutImpressaoPedidoEmpresa { get; set; }
        [NotMapped]
        public PVConfiguradorTipoNegociacao PVConfiguradorTipoNegociacaoEntidade { get; set; }
        [NotMapped]
        public PVTipoDeNegociacao PVTipoDeNegociacaoEntidade { get; set; }
        [NotMapped]
        public Usuario UsuarioCadastroEntidade { get; set; }
    }
}
