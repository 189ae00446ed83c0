using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>
    /// Link of a CRM access profile to a profile code of the external system (PerfilAcessoVallerixCrmDAO's
    /// PERFILACESSOCRMVISTRA).
    /// </summary>
    [Table("PERFILACESSOCRMVISTRA")]
    public class PerfilAcessoCrmVallerix : SyncEntity
    {
        [Key] [Column("IDPERFILACESSOCRMVISTRA")]
        public long IDPerfilAcessoCrmVallerix { get; set; }
        [Column("CODIGOVISTRA")]
        public string CodigoVistra { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime? DataHoraCadastro { get; set; }
        [Column("IDPERFILACESSO")]
        public long? IDPerfilAcesso { get; set; }
        [NotMapped]
        public long? CodigoPerfilAcessoCrm { get; set; }
        [NotMapped]
        public string DescricaoPerfilAcessoCrm { get; set; }
    }
}
