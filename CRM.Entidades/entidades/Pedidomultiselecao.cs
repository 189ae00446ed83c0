using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOMULTISELECAO")]
    public class Pedidomultiselecao : SyncEntity
    {
        [Key] [Column("IDPEDIDOMULTISELECAO")]
        public long IDPedidoMultiSelecao { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("DATAENTREGA_ITENS")]
        public DateTime? Dataentrega_itens { get; set; }
        [Column("DISTANCIAENTREGA")]
        public decimal? DistanciaEntrega { get; set; }
        [Column("IDATENDIMENTO")]
        public long? IDAtendimento { get; set; }
        [Column("IDCIDADEENTREGA")]
        public long? IDCidadeEntrega { get; set; }
        [Column("IDSOCIO")]
        public long? IDSocio { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("IDFILIALENTREGA_ITENS")]
        public long? Idfilialentrega_itens { get; set; }
        [Column("IDSAFRA_ITENS")]
        public long? Idsafra_itens { get; set; }
        [Column("PEDASSINATURA")]
        public string Pedassinatura { get; set; }
        [Column("PEDDATAENTREGA")]
        public DateTime? Peddataentrega { get; set; }
        [Column("PEDDESCONTOPONTUALIDADE")]
        public decimal? Peddescontopontualidade { get; set; }
        [Column("PEDENTREGARETIRADA")]
        public string Pedentregaretirada { get; set; }
        [Column("PEDFINANCIADO")]
        public bool? Pedfinanciado { get; set; }
        [Column("PEDIDFILIAL")]
        public string Pedidfilial { get; set; }
        [Column("PEDIDLOCALENTREGA")]
        public long? Pedidlocalentrega { get; set; }
        [Column("PEDIDLOCALFATURAMENTO")]
        public long? Pedidlocalfaturamento { get; set; }
        [Column("PEDIDPARCEIROATENDIMENTO")]
        public long? Pedidparceiroatendimento { get; set; }
        [Column("PEDIDPARCEIROENTREGA")]
        public long? Pedidparceiroentrega { get; set; }
        [Column("PEDIDSAFRA")]
        public long? Pedidsafra { get; set; }
        [Column("PEDIDTIPODOCUMENTOCOBRANCA")]
        public long? Pedidtipodocumentocobranca { get; set; }
        [Column("PEDIDTIPONEGOCIACAO")]
        public long? Pedidtiponegociacao { get; set; }
        [Column("PEDOBSERVACAO")]
        public string Pedobservacao { get; set; }
        [Column("PEDREALIZADOFEIRA")]
        public decimal? Pedrealizadofeira { get; set; }
        [Column("PEDTROCA")]
        public bool? Pedtroca { get; set; }
        [Column("PEDVENCIMENTONOFATURAMENTO")]
        public bool? Pedvencimentonofaturamento { get; set; }
    }
}
