using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVEXCECAOCONDICAOPAGAMENTO")]
    public class PVExcecaoCondicaoPagamento : SyncEntity
    {
        [Key] [Column("IDPVEXCECAOCONDICAOPAGAMENTO")]
        public long IDPVExcecaoCondicaoPagamento { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDPVCONDICAOPAGAMENTO")]
        public long? IDPVCondicaoPagamento { get; set; }
    }
}
