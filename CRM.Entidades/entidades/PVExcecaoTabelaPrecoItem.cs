/*
 * Maps one row of PVEXCECAOTABELAPRECOITEM, which pairs a product class ID with a parent
 * PVExcecaoTabelaPreco row by holding that row's key.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVEXCECAOTABELAPRECOITEM")]
    public class PVExcecaoTabelaPrecoItem : SyncEntity
    {
        [Key] [Column("IDPVEXCECAOTABELAPRECOITEM")]
        public long IDPVExcecaoTabelaPrecoItem { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDCLASSEDEPRODUTO")]
        public long IDClasseDeProduto { get; set; }
        /// <summary>
        /// Holds the parent's IDPVExcecaoTabelaPreco value; with no navigation property or
        /// foreign-key attribute, the link is matched by value alone.
        /// </summary>
        [Column("IDPVEXCECAOTABELAPRECO")]
        public long IDPVExcecaoTabelaPreco { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
    }
}
