using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOMAQUINAAPLICADABLOQUEIOETAPAMOTIVO")]
    public class AvaliacaoMaquinaAplicadaBloqueioEtapaMotivo : SyncEntity
    {
        [Key] [Column("IDAVALIACAOMAQUINAAPLICADABLOQUEIOETAPAMOTIVO")]
        public long IDAvaliacaoMaquinaAplicadaBloqueioEtapaMotivo { get; set; }
        [Column("IDAVALIACAOMAQUINAAPLICADABLOQUEIOETAPA")]
        public long? IDAvaliacaoMaquinaAplicadaBloqueioEtapa { get; set; }
    }
}
