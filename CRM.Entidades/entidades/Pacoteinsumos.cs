using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;
using Newtonsoft.Json;

namespace CRM.Entidades.entidades
{
    [Table("PACOTEINSUMOS")]
    public class Pacoteinsumos : SyncEntity
    {
        [Key] [Column("IDPACOTEINSUMOS")]
        public long IDPacoteInsumos { get; set; }
        [Column("DATAENTREGA")]
        public DateTime? DataEntrega { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDPOTENCIALNIVELTECNOLOGICO")]
        public long? IDPotencialNivelTecnologico { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("PI")]
        public string Pi { get; set; }
        [Column("PRECO")]
        public decimal? Preco { get; set; }
        [Column("QUANTIDADE")]
        public decimal? Quantidade { get; set; }
        [Column("QUANTIDADEMINIMA", TypeName = "NUMERIC")]
        public decimal? QuantidadeMinima { get; set; }
        [Column("VALOREMDOLAR")]
        public decimal? Valoremdolar { get; set; }
        [NotMapped] [JsonIgnore]
        public long? idproduto { get => IDProduto; set => IDProduto = value; }
    }
}
