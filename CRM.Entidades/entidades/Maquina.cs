using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("MAQUINA")]
    public class Maquina : SyncEntity
    {
        [Key] [Column("IDMAQUINA")]
        public long IDMaquina { get; set; }
        [Column("ADQUIRIDODETERCEIRO")]
        public string AdquiridoDeTerceiro { get; set; }
        [Column("ANO")]
        public string Ano { get; set; }
        [Column("CHASSI")]
        public string Chassi { get; set; }
        [Column("DATAALTERACAO")]
        public DateTime? DataAlteracao { get; set; }
        [Column("DATAATUALIZACAO")]
        public DateTime? DataAtualizacao { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("DESCRICAOOFERTA")]
        public string DescricaoOferta { get; set; }
        [NotMapped]
        public string DescricaoProduto { get; set; }
        [Column("DISPONIVELPARAVENDA")]
        public string DisponivelParaVenda { get; set; }
        [Column("IDEMPRESACONCORRENTE")]
        public long? IDEmpresaConcorrente { get; set; }
        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("IDUSUARIOALTERACAO")]
        public long? IDUsuarioAlteracao { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long? IDUsuarioCadastro { get; set; }
        [Column("ICONE")]
        public string Icone { get; set; }
        [Column("IDAPLICACAOEQUIPAMENTO")]
        public long? Idaplicacaoequipamento { get; set; }
        [NotMapped]
        public List<ParceiroMaquina> ListaParceiroMaquina { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("POTENCIA")]
        public string Potencia { get; set; }
        [Column("PRESTASERVICOTERCEIRO")]
        public string Prestaservicoterceiro { get; set; }
        [NotMapped]
        public Produto ProdutoEntidade { get; set; }
        [Column("VALOR")]
        public decimal Valor { get; set; }
        [NotMapped]
        public string ano { get => Ano; set => Ano = value; }
        [Column("HORIMETRO")]
        public string horimetro { get; set; }
        [NotMapped]
        public long? idProduto { get => IDProduto; set => IDProduto = value; }
        [NotMapped]
        public string potencia { get => Potencia; set => Potencia = value; }
        [NotMapped]
        public string produto { get; set; }
        [NotMapped]
        public decimal valor { get => Valor; set => Valor = value; }
    }
}
