using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("OBRAS")]
    public class Obras : SyncEntity
    {
        [Key] [Column("IDOBRAS")]
        public long IDObras { get; set; }
        [Column("DATAINICIO")]
        public DateTime dataInicio { get; set; }
        [Column("DATATERMINO")]
        public DateTime? dataTermino { get; set; }
        [Column("OBRADESCRICAO")]
        public string obraDescricao { get; set; }
        [Column("TIPODEOBRADESCRICAO")]
        public string tipoDeObraDescricao { get; set; }
        [Column("VALORCONTRATO")]
        public decimal? valorContrato { get; set; }
    }
}
