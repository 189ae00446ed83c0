using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("KPIOPORTUNIDADE")]
    public class KPIOportunidade : SyncEntity
    {
        [Key] [Column("IDKPIOPORTUNIDADE")]
        public long IDKPIOportunidade { get; set; }
        [Column("DADOS_OPORTUNIDADES")]
        public long? Dados_Oportunidades { get; set; }
    }
}
