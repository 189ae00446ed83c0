using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("MAQUINA")]
    public class Maquina : SyncEntity
    {
        [Key] [Column("IDMAQUINA")]
        public long IDMaquina { get; set; }
        [Column("ANO")]
        public string Ano { get; set; }
        [Column("CHASSI")]
        public string Chassi { get; set; }
        [Column("DESCRICAOPRODUTO")]
        public string DescricaoProduto { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [NotMapped]
        public List<object> ListaParceiroMaquina { get; set; }
        [Column("POTENCIA")]
        public string Potencia { get; set; }
        [NotMapped]
        public Produto ProdutoEntidade { get; set; }
        [Column("VALOR")]
        public decimal Valor { get; set; }
        [Column("ANO")]
        public string ano { get; set; }
        [Column("HORIMETRO")]
        public string horimetro { get; set; }
        [Column("IDPRODUTO")]
        public long idProduto { get; set; }
        [Column("POTENCIA")]
        public string potencia { get; set; }
        [Column("PRODUTO")]
        public string produto { get; set; }
        [Column("VALOR")]
        public decimal valor { get; set; }
    }
}
