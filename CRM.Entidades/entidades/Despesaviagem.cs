using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("DESPESAVIAGEM")]
    public class Despesaviagem : SyncEntity
    {
        [Key] [Column("IDDESPESAVIAGEM")]
        public long iddespesaviagem { get; set; }
        [Column("CAMBIO")]
        public string Cambio { get; set; }
        [Column("DATA")]
        public DateTime? Data { get; set; }
        [Column("IDCIDADE")]
        public long? IDCidade { get; set; }
        [Column("IDFORNECEDOR")]
        public long? IDFornecedor { get; set; }
        [Column("KM")]
        public decimal? Km { get; set; }
        [Column("MOEDA")]
        public string Moeda { get; set; }
        [Column("NOVOFORNECEDOR")]
        public int? Novofornecedor { get; set; }
        [Column("NUMERODOCUMENTO")]
        public string Numerodocumento { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("QUANTIDADE")]
        public decimal Quantidade { get; set; }
        [Column("RATEIOMANUAL")]
        public bool? Rateiomanual { get; set; }
        [NotMapped]
        public List<Rateiodespesaviagem> Rateios { get; set; } = new List<Rateiodespesaviagem>();
        [Column("VALOR")]
        public decimal Valor { get; set; }
        [Column("IDDESPESA")]
        public long iddespesa { get; set; }
        [Column("IDVIAGEM")]
        public long idviagem { get; set; }
    }
}
