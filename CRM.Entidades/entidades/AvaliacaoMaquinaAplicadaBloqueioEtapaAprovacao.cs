using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOMAQUINAAPLICADABLOQUEIOETAPAAPROVACAO")]
    public class AvaliacaoMaquinaAplicadaBloqueioEtapaAprovacao : SyncEntity
    {
        [Key] [Column("IDAVALIACAOMAQUINAAPLICADABLOQUEIOETAPAAPROVACAO")]
        public long IDAvaliacaoMaquinaAplicadaBloqueioEtapaAprovacao { get; set; }
        [Column("DADOSCORRECAO")]
        public string DadosCorrecao { get; set; }
        [Column("JUSTIFICATIVA")]
        public string Justificativa { get; set; }
    }
}
