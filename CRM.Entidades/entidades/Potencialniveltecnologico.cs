using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("POTENCIALNIVELTECNOLOGICO")]
    public class Potencialniveltecnologico : SyncEntity
    {
        [Key] [Column("IDPOTENCIALNIVELTECNOLOGICO")]
        public long idpotencialniveltecnologico { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDNIVELTECNOLOGICO")]
        public long? IDNivelTecnologico { get; set; }
        [Column("IDSAFRA")]
        public long? IDSafra { get; set; }
        [Column("IDINDEXADOR")]
        public long? Idindexador { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
        [Column("VALOR")]
        public decimal? Valor { get; set; }
        [Column("VALORMINIMO", TypeName = "NUMERIC")]
        public decimal? ValorMinimo { get; set; }
        [Column("VALOREMDOLAR")]
        public decimal? Valoremdolar { get; set; }
        [Column("VALORINDEXADOR", TypeName = "NUMERIC")]
        public decimal? Valorindexador { get; set; }
        [Column("VOLUMETON")]
        public decimal? Volumeton { get; set; }
        public override string ToString() => Nome;
    }
}
