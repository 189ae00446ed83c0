using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("COLHEITADECENDIO")]
    public class ColheitaDecendio : SyncEntity
    {
        [Key] [Column("IDCOLHEITADECENDIO")]
        public long IDColheitaDecendio { get; set; }
        [Column("IDCONFIGURADORCOLHEITADECENDIO")]
        public long IDConfiguradorColheitaDecendio { get; set; }
        [Column("IDPLANTIOCOLHEITA")]
        public long IDPlantioColheita { get; set; }
        [Column("PD")]
        public string Pd { get; set; }
        [Column("VALORDECENDIO")]
        public string ValorDecendio { get; set; }
    }
}
