using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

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
