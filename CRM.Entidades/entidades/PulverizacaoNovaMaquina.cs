using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PULVERIZACAONOVAMAQUINA")]
    public class PulverizacaoNovaMaquina : SyncEntity
    {
        [Key] [Column("IDPULVERIZACAONOVAMAQUINA")]
        public long IDPulverizacaoNovaMaquina { get; set; }
        [Column("DESCRICAOMAQUINA")]
        public string DescricaoMaquina { get; set; }
        [Column("IDMAQUINA")]
        public long? IDMaquina { get; set; }
        [Column("IDPULVERIZACAONOVA")]
        public long? IDPulverizacaoNova { get; set; }
        [Column("PRESSAODETRABALHO")]
        public string PressaoDeTrabalho { get; set; }
        [Column("VELOCIDADEMEDIA")]
        public string VelocidadeMedia { get; set; }
    }
}
