using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("MAPAINCIDENCIA")]
    public class MapaIncidencia : SyncEntity
    {
        [Key] [Column("IDMAPAINCIDENCIA")]
        public long IDMapaIncidencia { get; set; }
        [Column("CHAVEINTEGRACAO")]
        public string ChaveIntegracao { get; set; }
        [NotMapped]
        public string Descricao { get; set; }
        [Column("IDMAPASOLICITACAOOCORRENCIA")]
        public long? IDMapaSolicitacaoOcorrencia { get; set; }
        [NotMapped]
        public Ocorrenciadegenerativa OcorrenciaDegenerativaEntidade { get; set; }
    }
}
