using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FILTROPOLIVALENTEFILTROSDADOSELETOR")]
    public class FiltroPolivalenteFiltrosDadoSeletor : SyncEntity
    {
        [Key] [Column("IDFILTROPOLIVALENTEFILTROSDADOSELETOR")]
        public long IDFiltroPolivalenteFiltrosDadoSeletor { get; set; }
    }
}
