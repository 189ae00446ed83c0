using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SEGMENTOCONDICAOGERALVENDA")]
    public class SegmentoCondicaoGeralVenda : SyncEntity
    {
        [Key] [Column("IDSEGMENTOCONDICAOGERALVENDA")]
        public long IDSegmentoCondicaoGeralVenda { get; set; }
    }
}
