using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;
using Newtonsoft.Json;

namespace CRM.Entidades.entidades
{
    [Table("SAFRA")]
    public class Safra : SyncEntity
    {
        [Key] [Column("IDSAFRA")]
        public long IDSafra { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("BLOQUEARINSUMOS")]
        public bool? BloquearInsumos { get; set; }
        [Column("CODIGO")]
        public int? Codigo { get; set; }
        [Column("DATAFIM")]
        public DateTime? DataFim { get; set; }
        [Column("DATAINICIO")]
        public DateTime? DataInicio { get; set; }
        [Column("DATALIMITEINSUMOS")]
        public DateTime? DataLimiteInsumos { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [NotMapped]
        public EstoqueCiclo EstoqueCicloEntidade { get; set; }
        [Column("IDCULTURA")]
        public long IDCultura { get; set; }
        [Column("IDESTOQUECICLO")]
        public long? IDEstoqueCiclo { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("ILIKE")]
        public string Ilike { get; set; }
        [NotMapped] [JsonIgnore]
        public string Nome { get => Descricao; set => Descricao = value; }
        [Column("ORIGINACAOPORSILO")]
        public bool OriginacaoPorSilo { get; set; }
        [NotMapped]
        public string SiglaUnidMedEspacamento { get; set; }
        [NotMapped]
        public Cultura CulturaEntidade { get; set; }
        public override string ToString() => Descricao;
    }
}
