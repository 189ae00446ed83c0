using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("RATEIODESPESAVIAGEM")]
    public class Rateiodespesaviagem : SyncEntity
    {
        [Key] [Column("IDRATEIODESPESAVIAGEM")]
        public long idrateiodespesaviagem { get; set; }
        [Column("PERCENTUALRATEIO")]
        public decimal Percentualrateio { get; set; }
        [Column("VALORRATEIO")]
        public decimal Valorrateio { get; set; }
        [Column("IDAREADENEGOCIO")]
        public long idareadenegocio { get; set; }
        [Column("IDDESPESAVIAGEM")]
        public long iddespesaviagem { get; set; }
        [Column("IDUSUARIO")]
        public long idusuario { get; set; }
    }
}
