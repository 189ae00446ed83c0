using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FAIXADESCONTOSEGMENTACAO")]
    public class FaixaDescontoSegmentacao : SyncEntity
    {
        [Key] [Column("IDFAIXADESCONTOSEGMENTACAO")]
        public long IDFaixaDescontoSegmentacao { get; set; }
        [Column("FAIXAFINAL")]
        public decimal? FaixaFinal { get; set; }
        [Column("FAIXAINICIAL")]
        public decimal? FaixaInicial { get; set; }
        [Column("FIMVIGENCIA")]
        public DateTime? FimVigencia { get; set; }
        [Column("IDCLASSEDEPRODUTO")]
        public long? IDClasseDeProduto { get; set; }
        [Column("IDETAPAPROCESSO")]
        public long? IDEtapaProcesso { get; set; }
        [Column("IDPOTENCIALFATURAMENTOANUAL")]
        public long? IDPotencialFaturamentoAnual { get; set; }
        [Column("INICIOVIGENCIA")]
        public DateTime? InicioVigencia { get; set; }
    }
}
