using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FILIAL")]
    public class Filial : SyncEntity, ITagLocalizacaoEntidade
    {
        [Key] [Column("IDFILIAL")]
        public long IDFilial { get; set; }
        [Column("CENTRODISTRIBUICAO")]
        public int CentroDistribuicao { get; set; }
        [NotMapped]
        public bool Checked { get; set; }
        [Column("DMA")]
        public int DMA { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [NotMapped]
        public string DescricaoFilial { get; set; }
        [NotMapped]
        public string DescricaoLocal { get; set; }
        [NotMapped]
        public long IDEmpresa { get; set; }
        [NotMapped]
        public long IDGrupoEmpresarial { get; set; }
        [Column("IDLOCAL")]
        public long IDLocal { get; set; }
        [Column("IDPARCEIRO")]
        public long IDParceiro { get; set; }
        [NotMapped]
        public Local LocalEntidade { get; set; }
        [Column("SIGLA")]
        public string Sigla { get; set; }
        [NotMapped]
        public string nomeEmpresa { get; set; }
        /// <summary>The point the distance to this record is measured to, when one is known.</summary>
        [NotMapped]
        public PontoLocalizacao PontoLocalizacao { get; set; }

        public override string ToString() => Descricao;
    }
}
