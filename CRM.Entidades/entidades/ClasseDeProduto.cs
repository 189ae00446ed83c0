using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CLASSEDEPRODUTO")]
    public class ClasseDeProduto : SyncEntity
    {
        [Key] [Column("IDCLASSEDEPRODUTO")]
        public long IDClasseDeProduto { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDCLASSEDEPRODUTOSUPERIOR")]
        public long? IDClasseDeProdutoSuperior { get; set; }
        [Column("ICONE")]
        public string Icone { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
        [Column("SOLICITAPAGADORTRANSFERENCIADOCUMENTAL")]
        public bool SolicitaPagadorTransferenciaDocumental { get; set; }
    }
}
