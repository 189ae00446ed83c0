using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("DEPARTAMENTOGERADORINSATISFACAO")]
    public class DepartamentoGeradorInsatisfacao : SyncEntity
    {
        [Key] [Column("IDDEPARTAMENTOGERADORINSATISFACAO")]
        public long IdDepartamentoGeradorInsatisfacao { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDTIPOINSATISFACAO")]
        public long? IdTipoInsatisfacao { get; set; }
    }
}
