using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVCAMPANHATROCAPRODUTOAGRICOLA")]
    public class PVCampanhaTrocaProdutoAgricola : SyncEntity
    {
        [Key] [Column("IDPVCAMPANHATROCAPRODUTOAGRICOLA")]
        public long IDPVCampanhaTrocaProdutoAgricola { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDPVCAMPANHATROCA")]
        public long? IDPVCampanhaTroca { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("IDUNIDADEDEMEDIDA")]
        public long? IDUnidadeDeMedida { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
    }
}
