using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("MAPASOLICITACAOIMAGEMNDVI")]
    public class MapaSolicitacaoImagemNDVI : SyncEntity
    {
        [Key] [Column("IDMAPASOLICITACAOIMAGEMNDVI")]
        public long IDMapaSolicitacaoImagemNDVI { get; set; }
        [Column("DATAFINAL")]
        public DateTime DataFinal { get; set; }
        [Column("DATAHORAFINALIZACAO")]
        public DateTime DataHoraFinalizacao { get; set; }
        [Column("DATAINICIAL")]
        public DateTime DataInicial { get; set; }
        [Column("IDTALHAOFISICO")]
        public long IDTalhaoFisico { get; set; }
        [Column("STATUS")]
        public int Status { get; set; }
    }
}
