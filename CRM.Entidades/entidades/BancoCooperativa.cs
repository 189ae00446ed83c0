using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("BANCOCOOPERATIVA")]
    public class BancoCooperativa : SyncEntity
    {
        [Key] [Column("IDBANCOCOOPERATIVA")]
        public long IDBancoCooperativa { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("NOMEFANTASIA")]
        public string Nomefantasia { get; set; }
    }
}
