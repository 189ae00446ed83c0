using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FILTROPOLIVALENTERESULTADO")]
    public class FiltroPolivalenteResultado : SyncEntity
    {
        [Key] [Column("IDFILTROPOLIVALENTERESULTADO")]
        public long IDFiltroPolivalenteResultado { get; set; }
    }
}
