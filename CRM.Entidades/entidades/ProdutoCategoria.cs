using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PRODUTOCATEGORIA")]
    public class ProdutoCategoria : SyncEntity
    {
        [Key] [Column("IDPRODUTOCATEGORIA")]
        public long IDProdutoCategoria { get; set; }
        [Column("IDFILIAL")]
        public long IDFilial { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
