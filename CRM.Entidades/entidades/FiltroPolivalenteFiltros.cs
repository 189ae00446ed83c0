using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FILTROPOLIVALENTEFILTROS")]
    public class FiltroPolivalenteFiltros : SyncEntity
    {
        [Key] [Column("IDFILTROPOLIVALENTEFILTROS")]
        public long IDFiltroPolivalenteFiltros { get; set; }
        [Column("DADOALFANUMERICO")]
        public string DadoAlfaNumerico { get; set; }
        [Column("DADONUMERICO")]
        public string DadoNumerico { get; set; }
        [Column("DADOREFERENTE")]
        public FiltroPolivalenteDadoReferenteEnum DadoReferente { get; set; }
        [NotMapped]
        public List<FiltroPolivalenteFiltrosDadoSeletor> FiltroPolivalenteFiltrosDadoSeletorList { get; set; }
        [Column("OPERADOR")]
        public FiltroPolivalenteOperadorEnum Operador { get; set; }
    }
}
