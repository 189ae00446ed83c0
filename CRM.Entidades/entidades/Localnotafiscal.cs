using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("LOCALNOTAFISCAL")]
    public class Localnotafiscal : SyncEntity
    {
        [Key] [Column("IDLOCALNOTAFISCAL")]
        public long IDLocalNotaFiscal { get; set; }
        [Column("CANCELADO", TypeName = "NUMERIC")]
        public string Cancelado { get; set; }
        [Column("DATA")]
        public DateTime? Data { get; set; }
        [Column("IDAREADENEGOCIO")]
        public long? IDAreaDeNegocio { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDITEMPLANODEINSUMOPARCEIRO")]
        public long? IDItemPlanoDeInsumoParceiro { get; set; }
        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("IDSAFRA")]
        public long? IDSafra { get; set; }
        [Column("IDUSUARIOVENDEDOR")]
        public long? IDUsuarioVendedor { get; set; }
        [Column("IDPARCEIROVENDEDOR")]
        public long? Idparceirovendedor { get; set; }
        [Column("LNF")]
        public string Lnf { get; set; }
        [Column("NUMERONOTAFISCAL")]
        public string NumeroNotaFiscal { get; set; }
        [Column("NUMEROPEDIDO")]
        public string NumeroPedido { get; set; }
        [Column("PERCETUALCOMISSAOCONFIRMADA", TypeName = "NUMERIC")]
        public decimal? Percetualcomissaoconfirmada { get; set; }
        [Column("QUANT")]
        public string Quant { get; set; }
        [Column("QUANTIDADE")]
        public decimal? Quantidade { get; set; }
        [Column("VALOR")]
        public decimal? Valor { get; set; }
        [Column("TIPOOPERACAO")]
        public string TipoOperacao { get; set; }
    }
}
