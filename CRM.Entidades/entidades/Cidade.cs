using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CIDADE")]
    public class Cidade : SyncEntity
    {
        [Key] [Column("IDCIDADE")]
        public long IDCidade { get; set; }
        [Column("CODIGO")]
        public int? Codigo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDUNIDADEFEDERATIVA")]
        public long IDUnidadeFederativa { get; set; }
        [Column("LATITUDE")]
        public string Latitude { get; set; }
        [Column("LONGITUDE")]
        public string Longitude { get; set; }
        [NotMapped]
        public UnidadeFederativa UnidadefederativaEntidade { get; set; }
        /// <summary>The city's point, from its coordinates.</summary>
        [NotMapped]
        public PontoLocalizacao PontoLocalizacao => PontoLocalizacao.De(Latitude, Longitude);
        /// <summary>The pickers' queries give DESCRICAO as "description - state".</summary>
        public override string ToString() => Descricao;
    }
}
