using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("POTENCIALNIVELTECNOLOGICO")]
    public class Potencialniveltecnologico : SyncEntity
    {
        [Key] [Column("IDPOTENCIALNIVELTECNOLOGICO")]
        public long idpotencialniveltecnologico { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
    }
}
