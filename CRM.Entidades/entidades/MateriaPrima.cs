using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("MATERIAPRIMA")]
    public class MateriaPrima : SyncEntity
    {
        [Key] [Column("IDMATERIAPRIMA")]
        public long IDMateriaPrima { get; set; }
        [Column("CHECKED")]
        public bool Checked { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
