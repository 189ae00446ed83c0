using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("DIFERENCIALCONDICAODEPAGAMENTO")]
    public class DiferencialCondicaoDePagamento : SyncEntity
    {
        [Key] [Column("IDDIFERENCIALCONDICAODEPAGAMENTO")]
        public long IdDiferencialCondicaoDePagamento { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
