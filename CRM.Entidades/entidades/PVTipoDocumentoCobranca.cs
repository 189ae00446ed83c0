using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVTIPODOCUMENTOCOBRANCA")]
    public class PVTipoDocumentoCobranca : SyncEntity
    {
        [Key] [Column("IDPVTIPODOCUMENTOCOBRANCA")]
        public long IDPVTipoDocumentoCobranca { get; set; }
        [Column("ATIVO")]
        public bool Ativo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDBANCOCOOPERATIVA")]
        public long? IDBancoCooperativa { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long? IDUsuarioCadastro { get; set; }
        [Column("INSERIRDADOSBANCARIOS")]
        public string Inserirdadosbancarios { get; set; }
        [Column("PERMITECOMPOSICAOVALORDEENTRADA")]
        public PermiteComposicaoValorDeEntradaEnum PermiteComposicaoValorDeEntrada { get; set; }
        [Column("PTDC")]
        public string Ptdc { get; set; }
        [Column("VALORMINIMODAPARCELA")]
        public decimal? ValorMinimoDaParcela { get; set; }
        public override string ToString() => Descricao;
    }
}
