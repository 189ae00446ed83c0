using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FAIXAMARGEMTABELADEPRECO")]
    public class FaixaMargemTabelaDePreco : SyncEntity
    {
        [Key] [Column("IDFAIXAMARGEMTABELADEPRECO")]
        public long IDFaixaMargemTabelaDePreco { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("FAIXAFINAL")]
        public decimal? FaixaFinal { get; set; }
        [Column("FAIXAINICIAL")]
        public decimal? FaixaInicial { get; set; }
        [Column("IDETAPAPROCESSO")]
        public long? IDEtapaProcesso { get; set; }
        [Column("IDTABELADEPRECO")]
        public long? IDTabelaDePreco { get; set; }
    }
}
