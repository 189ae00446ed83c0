using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("EMPRESA")]
    public class Empresa : SyncEntity, ITagLocalizacaoEntidade
    {
        [Key] [Column("IDEMPRESA")]
        public long IDEmpresa { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("LOGOEMPRESA")]
        public byte[] LogoEmpresa { get; set; }
        /// <summary>The point the distance to this record is measured to, when one is known.</summary>
        [NotMapped]
        public PontoLocalizacao PontoLocalizacao { get; set; }
    }
}
