using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("REBANHOLACTANTES")]
    public class Rebanholactantes : SyncEntity
    {
        [Key] [Column("IDREBANHOLACTANTES")]
        public string idrebanholactantes { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("DIASLACTACAO")]
        public int? DiasLactacao { get; set; }
        [Column("IDREBANHOLEITEIRO")]
        public long? IDRebanhoLeiteiro { get; set; }
        [Column("LITROSLEITEDIA")]
        public decimal? LitrosLeiteDia { get; set; }
        [Column("NUMEROANIMAIS")]
        public decimal Numeroanimais { get; set; }
    }
}
