using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PESSOAFISICACOMPLEMENTAR")]
    public class Pessoafisicacomplementar : SyncEntity
    {
        [Key] [Column("IDPESSOAFISICACOMPLEMENTAR")]
        public long IDPessoafisicacomplementar { get; set; }
    }
}
