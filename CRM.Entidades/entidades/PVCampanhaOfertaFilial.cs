using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVCAMPANHAOFERTAFILIAL")]
    public class PVCampanhaOfertaFilial : SyncEntity
    {
        [Key] [Column("IDPVCAMPANHAOFERTAFILIAL")]
        public long IDPVCampanhaOfertaFilial { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDPVCAMPANHAOFERTA")]
        public long? IDPVCampanhaOferta { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
    }
}
