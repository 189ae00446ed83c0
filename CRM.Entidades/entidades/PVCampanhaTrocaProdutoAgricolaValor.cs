using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVCAMPANHATROCAPRODUTOAGRICOLAVALOR")]
    public class PVCampanhaTrocaProdutoAgricolaValor : SyncEntity
    {
        [Key] [Column("IDPVCAMPANHATROCAPRODUTOAGRICOLAVALOR")]
        public long IDPVCampanhaTrocaProdutoAgricolaValor { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime? DataHoraInicioVigencia { get; set; }
        [Column("IDPVCAMPANHATROCAPRODUTOAGRICOLA")]
        public long? IDPVCampanhaTrocaProdutoAgricola { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("PCTPAV")]
        public string Pctpav { get; set; }
    }
}
