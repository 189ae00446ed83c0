using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("OPORTUNIDADEPROBABILIDADEDEFECHAMENTO")]
    public class Oportunidadeprobabilidadedefechamento : SyncEntity
    {
        [Key] [Column("IDOPORTUNIDADEPROBABILIDADEDEFECHAMENTO")]
        public long IDOportunidadeProbabilidadeDeFechamento { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("INICIO")]
        public string Inicio { get; set; }
        [Column("ORDEM")]
        public int? Ordem { get; set; }
        [Column("TERMINO")]
        public string Termino { get; set; }
    }
}
