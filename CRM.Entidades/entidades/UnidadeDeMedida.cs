using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;
using Newtonsoft.Json;

namespace CRM.Entidades.entidades
{
    [Table("UNIDADEDEMEDIDA")]
    public class UnidadeDeMedida : SyncEntity
    {
        [Key] [Column("IDUNIDADEDEMEDIDA")]
        public long IDUnidadeDeMedida { get; set; }
        [Column("CHAVEERP")]
        public string ChaveErp { get; set; }
        public UnidadeDeMedida Clone()
        {
            return (UnidadeDeMedida)MemberwiseClone();
        }

        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("ILIKE")]
        public string Ilike { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
        [Column("SIGLA")]
        public string Sigla { get; set; }
        [NotMapped] [JsonIgnore]
        public long idUnidadeDeMedida { get => IDUnidadeDeMedida; set => IDUnidadeDeMedida = value; }
    }
}
