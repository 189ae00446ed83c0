using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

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
