using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("DEPARTAMENTOGERADORINSATISFACAO")]
    public class DepartamentoGeradorInsatisfacao : SyncEntity
    {
        [Key] [Column("IDDEPARTAMENTOGERADORINSATISFACAO")]
        public long IdDepartamentoGeradorInsatisfacao { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
