using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("DAP")]
    public class DAP : SyncEntity
    {
        [Key] [Column("IDDAP")]
        public long IdDAP { get; set; }
        [Column("IDPARCEIRO")]
        public long? IdParceiro { get; set; }
        /// <summary>Marked for removal on the partner's DAP screen; removed when the list is saved.</summary>
        [NotMapped]
        public bool Excluido { get; set; }
        [Column("DATADEVALIDADE")]
        public DateTime DataDeValidade { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("NUMERODECLARACAO")]
        public string NumeroDeclaracao { get; set; }
        [NotMapped]
        public string Situacao { get; set; }
        [Column("VENCIDO")]
        public bool Vencido { get; set; }
    }
}
