using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FAIXAMARGEMSUBGRUPOPRODUTO")]
    public class FaixaMargemSubGrupoProduto : SyncEntity
    {
        [Key] [Column("IDFAIXAMARGEMSUBGRUPOPRODUTO")]
        public long IDFaixaMargemSubGrupoProduto { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("FAIXAFINAL")]
        public decimal? FaixaFinal { get; set; }
        [Column("FAIXAINICIAL")]
        public decimal? FaixaInicial { get; set; }
        [Column("IDCLASSEDEPRODUTO")]
        public long? IDClasseDeProduto { get; set; }
        [Column("IDETAPAPROCESSO")]
        public long? IDEtapaProcesso { get; set; }
    }
}
