using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TIPONEGOCIACAO")]
    public class TipoNegociacao : SyncEntity
    {
        [Key] [Column("IDTIPONEGOCIACAO")]
        public long IDTipoNegociacao { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("CFOP")]
        public string Cfop { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [NotMapped]
        public long IDPVTipoDeNegociacao { get; set; }
        [Column("INFORMACAOADICIONALPEDIDO")]
        public string InformacaoAdicionalPedido { get; set; }
        [Column("OBRIGAROBSERVACAO")]
        public string ObrigarObservacao { get; set; }
        [Column("PERMITEDESCACRESCITENSPEDIDO")]
        public bool? Permitedescacrescitenspedido { get; set; }
    }
}
