using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("OPORTUNIDADEMOTIVODADONAOFECHAMENTO")]
    public class OportunidadeMotivoDadoNaoFechamento : SyncEntity
    {
        [Key] [Column("IDOPORTUNIDADEMOTIVODADONAOFECHAMENTO")]
        public long IDOportunidadeMotivoDadoNaoFechamento { get; set; }
        [Column("DADODENAOFECHAMENTO")]
        public DadoDeNaoFechamento DadoDeNaoFechamento { get; set; }
        [Column("IDOPORTUNIDADEMOTIVO")]
        public long? IDOportunidadeMotivo { get; set; }
        [Column("NOMENCLATURA")]
        public string Nomenclatura { get; set; }
        [Column("OBRIGATORIO")]
        public bool Obrigatorio { get; set; }
        [Column("ORDEM")]
        public int? Ordem { get; set; }
    }
}
