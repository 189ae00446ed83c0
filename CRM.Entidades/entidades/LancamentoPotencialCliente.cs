using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("LANCAMENTOPOTENCIALCLIENTE")]
    public class LancamentoPotencialCliente : SyncEntity
    {
        [Key] [Column("IDLANCAMENTOPOTENCIALCLIENTE")]
        public long IDLancamentoPotencialCliente { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DATAMOVIMENTO")]
        public DateTime? DataMovimento { get; set; }
        [Column("IDUSUARIORESPONSAVEL")]
        public long? IDUsuarioResponsavel { get; set; }
    }
}
