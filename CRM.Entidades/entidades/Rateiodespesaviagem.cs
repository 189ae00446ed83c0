using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("RATEIODESPESAVIAGEM")]
    public class Rateiodespesaviagem : SyncEntity
    {
        [Key] [Column("IDRATEIODESPESAVIAGEM")]
        public long idrateiodespesaviagem { get; set; }
        [Column("DATAALTERACAO")]
        public DateTime? DataAlteracao { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("IDUSUARIOALTERACAO")]
        public long? IDUsuarioAlteracao { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long? IDUsuarioCadastro { get; set; }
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
