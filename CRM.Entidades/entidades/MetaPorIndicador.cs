using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("METAPORINDICADOR")]
    public class MetaPorIndicador : SyncEntity
    {
        [Key] [Column("IDMETAPORINDICADOR")]
        public long IDMetaPorIndicador { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DADOSDAMETA")]
        public decimal DadosDaMeta { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [NotMapped]
        public bool FilialVigente { get; set; }
        [NotMapped]
        public string IDFilial { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("INDICADOR")]
        public string Indicador { get; set; }
        [Column("PLANEJAMENTO")]
        public PlanejamentoMeta Planejamento { get; set; }
    }
}
