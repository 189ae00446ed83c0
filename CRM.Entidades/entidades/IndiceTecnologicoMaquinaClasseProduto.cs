using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("INDICETECNOLOGICOMAQUINACLASSEPRODUTO")]
    public class IndiceTecnologicoMaquinaClasseProduto : SyncEntity
    {
        [Key] [Column("IDINDICETECNOLOGICOMAQUINACLASSEPRODUTO")]
        public long IDIndiceTecnologicoMaquinaClasseProduto { get; set; }
    }
}
