using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FREQUENCIADEATIVIDADESDOPARCEIRO")]
    public class FrequenciaDeAtividadesDoParceiro : SyncEntity
    {
        [Key] [Column("IDFREQUENCIADEATIVIDADESDOPARCEIRO")]
        public long IDFrequenciaDeAtividadesDoParceiro { get; set; }
        [Column("ATIVIDADE")]
        public string Atividade { get; set; }
        [Column("DIASPARARECORRENCIA")]
        public int? Diaspararecorrencia { get; set; }
        [Column("IDFREQUENCIADEATIVIDADES")]
        public long? IDFrequenciaDeAtividades { get; set; }
        [NotMapped]
        public long IDLocal { get; set; }
        [Column("MODULO")]
        public string Modulo { get; set; }
    }
}
