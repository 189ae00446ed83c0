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
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDPVCAMPANHAOFERTA")]
        public long? IDPVCampanhaOferta { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("PCOF")]
        public string Pcof { get; set; }
    }
}
