using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("OPORTUNIDADE_PRODUTO")]
    public class Oportunidade_Produto : SyncEntity
    {
        [Key] [Column("IDOPORTUNIDADE_PRODUTO")]
        public long IDOportunidade_Produto { get; set; }
        [Column("GERARPEDIDO")]
        public string GerarPedido { get; set; }
        [Column("NOMEPRODUTO")]
        public string NomeProduto { get; set; }
        [NotMapped]
        public Produto ProdutoEntidade { get; set; }
        [Column("QUANTIDADE")]
        public decimal? Quantidade { get; set; }
        [Column("QUANTIDADEDISPONIVEL")]
        public decimal QuantidadeDisponivel { get; set; }
        [Column("TOTAL")]
        public decimal Total { get; set; }
        [Column("VALOR")]
        public decimal Valor { get; set; }
    }
}
