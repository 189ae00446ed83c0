using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("USUARIODESPESA")]
    public class Usuariodespesa : SyncEntity
    {
        [Key] [Column("IDUSUARIODESPESA")]
        public long IDUsuariodespesa { get; set; }
        [Column("IDDESPESA")]
        public long? IDDespesa { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("VALOR")]
        public decimal Valor { get; set; }
        [Column("VALORMENSAL")]
        public decimal Valormensal { get; set; }
    }
}
