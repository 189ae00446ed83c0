using System;
using SQLite;

namespace com.pelnedex.crm.domain.solicitacao
{
    /// <summary>
    /// Kind of request of a business area and which data a request of that kind requires.
    /// </summary>
    [Table("TIPOSOLICITACAO")]
    public class TipoSolicitacao
    {
        [PrimaryKey, Column("IDTIPOSOLICITACAO")]
        public long IDTipoSolicitacao { get; set; }

        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Column("IDAREADENEGOCIO")]
        public long? IDAreaDeNegocio { get; set; }

        [Column("REQUERPESSOA")]
        public bool RequerPessoa { get; set; }

        [Column("REQUERACAOCORRETIVA")]
        public bool RequerAcaoCorretiva { get; set; }

        [Column("REQUERPECAMAQUINA")]
        public bool RequerPecaMaquina { get; set; }

        [Column("REQUERTIPOSERVICO")]
        public bool RequerTipoServico { get; set; }

        [Column("ATIVO")]
        public bool Ativo { get; set; }

        [Column("DATAHORACADASTRO")]
        public DateTime? DataHoraCadastro { get; set; }

        [Column("REQUERDADOSPRODUTO")]
        public bool RequerDadosProduto { get; set; }

        [Column("REQUERPARCEIRO")]
        public bool RequerParceiro { get; set; }

        [Column("REQUERCONTATO")]
        public bool RequerContato { get; set; }

        [Column("REQUERPRODUTOQTD")]
        public bool RequerProdutoQtd { get; set; }

        [Column("REQUERLOTE")]
        public bool RequerLote { get; set; }

        [Column("REQUERNFPEDIDO")]
        public bool RequerNfPedido { get; set; }

        public override string ToString() => Descricao;
    }
}
