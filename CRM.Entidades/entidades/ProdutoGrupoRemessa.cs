using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>A product's shipment group (Produto.IDGrupoRemessa): freight tables may be chosen by it.</summary>
    [Table("PRODUTOGRUPOREMESSA")]
    public class ProdutoGrupoRemessa : SyncEntity
    {
        [Key] [Column("IDPRODUTOGRUPOREMESSA")]
        public long IDProdutoGrupoRemessa { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDEMPRESA")]
        public long? IDEmpresa { get; set; }
        /// <summary>Freight category of the group, compared with the freight table's.</summary>
        [Column("CATEGORIADEFRETE")]
        public int? CategoriaDeFrete { get; set; }

        public override string ToString() => Descricao;
    }
}
