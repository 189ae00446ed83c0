using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("REFERENCIACOMERCIAL")]
    public class ReferenciaComercial : SyncEntity
    {
        [Key] [Column("IDREFERENCIACOMERCIAL")]
        public long Idreferenciacomercial { get; set; }
        [Column("DATAPRIMEIRACOMPRA")]
        public DateTime? Dataprimeiracompra { get; set; }
        [Column("DATAULTIMACOMPRA")]
        public DateTime? Dataultimacompra { get; set; }
        [Column("FORMAPAGAMENTO")]
        public string Formapagamento { get; set; }
        [Column("VALORMAIORCOMPRA")]
        public decimal? Valormaiorcompra { get; set; }
        [Column("VALORULTIMACOMPRA")]
        public decimal? Valorultimacompra { get; set; }
    }
}
