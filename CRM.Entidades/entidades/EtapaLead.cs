using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("ETAPALEAD")]
    public class EtapaLead : SyncEntity
    {
        [Key] [Column("IDETAPALEAD")]
        public long IDEtapaLead { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
