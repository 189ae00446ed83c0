using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORGRUPODECOMPRA")]
    public class ConfiguradorGrupoDeCompra : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORGRUPODECOMPRA")]
        public long IDConfiguradorGrupoDeCompra { get; set; }
        /// <summary>
        /// How the business group's partners are grouped for purchases: by partner and place or by partner.
        /// </summary>
        [Column("FORMATOPARCEIROSGRUPO")]
        public FormatoParceirosGrupoEnum? FormatoParceirosGrupo { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
    }
}
