using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FREQUENCIADEATIVIDADES")]
    public class FrequenciaDeAtividades : SyncEntity
    {
        [Key] [Column("IDFREQUENCIADEATIVIDADES")]
        public long IDFrequenciaDeAtividades { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("LIMITEDEDIASPARAREPROGRAMACAO")]
        public string Limitedediasparareprogramacao { get; set; }
    }
}
