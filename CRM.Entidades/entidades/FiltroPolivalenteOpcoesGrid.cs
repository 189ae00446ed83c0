using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FILTROPOLIVALENTEOPCOESGRID")]
    public class FiltroPolivalenteOpcoesGrid : SyncEntity
    {
        [Key] [Column("IDFILTROPOLIVALENTEOPCOESGRID")]
        public long IDFiltroPolivalenteOpcoesGrid { get; set; }
    }
}
