using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CLASSESDESERVICOS")]
    public class ClassesDeServicos : SyncEntity
    {
        [Key] [Column("IDCLASSESDESERVICOS")]
        public long IDClassesDeServicos { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
