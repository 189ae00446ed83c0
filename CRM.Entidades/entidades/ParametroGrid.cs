using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PARAMETROGRID")]
    public class ParametroGrid : SyncEntity
    {
        [Key] [Column("IDPARAMETROGRID")]
        public long IDParametroGrid { get; set; }
        [Column("COLUNA")]
        public string Coluna { get; set; }
        [Column("COLUNAVISIVEL")]
        public SimNaoEnum ColunaVisivel { get; set; }
        [Column("GRID")]
        public string Grid { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("PAGE")]
        public string Page { get; set; }
    }
}
