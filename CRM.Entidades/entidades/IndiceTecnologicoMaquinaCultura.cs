using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("INDICETECNOLOGICOMAQUINACULTURA")]
    public class IndiceTecnologicoMaquinaCultura : SyncEntity
    {
        [Key] [Column("IDINDICETECNOLOGICOMAQUINACULTURA")]
        public long IDIndiceTecnologicoMaquinaCultura { get; set; }
    }
}
