using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("VINCULOIMOBILIARIO")]
    public class Vinculoimobiliario : SyncEntity
    {
        [Key] [Column("IDVINCULOIMOBILIARIO")]
        public long IDVinculoimobiliario { get; set; }
        [NotMapped]
        public Propriedade PropriedadeEntidade { get; set; }
        [Column("IDLOCAL")]
        public long idlocal { get; set; }
    }
}
