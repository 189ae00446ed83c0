using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TIPODEATENDIMENTO")]
    public class TipoDeAtendimento : SyncEntity
    {
        [Key] [Column("IDTIPODEATENDIMENTO")]
        public long IDTipoDeAtendimento { get; set; }
        [Column("ADICIONATODOSOSPLANOSDASAFRANOVOPEDIDO")]
        public bool? AdicionaTodosOsPlanosDaSafraNovoPedido { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("BLOQUEIOCADASTRODISTANCIA")]
        public bool? Bloqueiocadastrodistancia { get; set; }
        [Column("CHAVEERP")]
        public string ChaveERP { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("CONSIGNADO")]
        public bool Consignado { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("DISTANCIAATENDIMENTO")]
        public string Distanciaatendimento { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("TIPOBLOQUEIODISTANCIA")]
        public int? Tipobloqueiodistancia { get; set; }

        public override string ToString() => Descricao;
    }
}
