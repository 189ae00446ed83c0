using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVCAMPANHAOFERTAPRODUTOCOMPLEMENTAR")]
    public class PVCampanhaOfertaProdutoComplementar : SyncEntity
    {
        [Key] [Column("IDPVCAMPANHAOFERTAPRODUTOCOMPLEMENTAR")]
        public long IDPVCampanhaOfertaProdutoComplementar { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
    }
}
