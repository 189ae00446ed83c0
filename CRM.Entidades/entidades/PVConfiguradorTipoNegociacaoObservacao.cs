using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVCONFIGURADORTIPONEGOCIACAOOBSERVACAO")]
    public class PVConfiguradorTipoNegociacaoObservacao : SyncEntity
    {
        [Key] [Column("IDPVCONFIGURADORTIPONEGOCIACAOOBSERVACAO")]
        public long IDPVConfiguradorTipoNegociacaoObservacao { get; set; }
        [Column("CAMPO")]
        public PVConfiguradorTipoDeNegociacaoCampoObservacao Campo { get; set; }
        [Column("IDPVCONFIGURADORTIPONEGOCIACAO")]
        public long? IDPVConfiguradorTipoNegociacao { get; set; }
        [Column("NOMENCLATURA")]
        public string Nomenclatura { get; set; }
        [Column("OBRIGATORIEDADE")]
        public CRM.Entidades.enums.PVConfiguradorTipoDeNegociacaoObservacaoObrigatoriedade Obrigatoriedade { get; set; }
    }
}
