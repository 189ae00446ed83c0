using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("INDICETECNOLOGICOMAQUINA")]
    public class IndiceTecnologicoMaquina : SyncEntity
    {
        [Key] [Column("IDINDICETECNOLOGICOMAQUINA")]
        public long IdIndiceTecnologicoMaquina { get; set; }
    }
}
