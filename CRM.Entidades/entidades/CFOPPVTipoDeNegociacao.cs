using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CFOPPVTIPODENEGOCIACAO")]
    public class CFOPPVTipoDeNegociacao : SyncEntity
    {
        [Key] [Column("IDCFOPPVTIPODENEGOCIACAO")]
        public long IDCFOPPVTipoDeNegociacao { get; set; }
        [Column("CFOP")]
        public string CFOP { get; set; }
        [Column("IDPVTIPODENEGOCIACAO")]
        public long? IDPVTipoDeNegociacao { get; set; }
        [Column("IDUFDESTINO")]
        public long? IDUfDestino { get; set; }
        [Column("IDUFORIGEM")]
        public long? IDUfOrigem { get; set; }
        [Column("TIPOOPERACAO")]
        public int TipoOperacao { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
