using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TIPOSDEEVENTO")]
    public class TiposDeEvento : SyncEntity
    {
        [Key] [Column("IDTIPOSDEEVENTO")]
        public long IDTiposDeEvento { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("CODIGO")]
        public int Codigo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("ILIKE")]
        public string Ilike { get; set; }
        [Column("TE")]
        public string Te { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
