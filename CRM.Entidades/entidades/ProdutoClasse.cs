using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PRODUTOCLASSE")]
    public class ProdutoClasse : SyncEntity
    {
        [Key] [Column("IDPRODUTOCLASSE")]
        public long IDProdutoClasse { get; set; }
        [Column("CLASSEDEPRODUTOENTIDADE")]
        public string ClasseDeProdutoEntidade { get; set; }
        [Column("IDCLASSEDEPRODUTO")]
        public long IDClasseDeProduto { get; set; }
        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }
    }
}
