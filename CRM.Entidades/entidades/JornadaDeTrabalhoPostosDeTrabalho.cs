using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("JORNADADETRABALHOPOSTOSDETRABALHO")]
    public class JornadaDeTrabalhoPostosDeTrabalho : SyncEntity
    {
        [Key] [Column("IDJORNADADETRABALHOPOSTOSDETRABALHO")]
        public long IDJornadaDeTrabalhoPostosDeTrabalho { get; set; }
    }
}
