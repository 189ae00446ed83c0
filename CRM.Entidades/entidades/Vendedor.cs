using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("VENDEDOR")]
    public class Vendedor : SyncEntity
    {
        [Key] [Column("IDVENDEDOR")]
        public long IDVendedor { get; set; }
        [Column("ALTERAFRETE")]
        public bool alteraFrete { get; set; }
        [Column("CONSULTAESTOQUE")]
        public bool consultaEstoque { get; set; }
        [Column("CONSULTAESTOQUETABELAPRECOESTOQUE")]
        public bool consultaEstoqueTabelaPrecoEstoque { get; set; }
        [Column("IDUSUARIO")]
        public long idUsuario { get; set; }
        [Column("VENDEPRODUTOSEMPRECO")]
        public bool vendeProdutoSemPreco { get; set; }
    }
}
