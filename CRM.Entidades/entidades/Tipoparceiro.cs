using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TIPOPARCEIRO")]
    public class Tipoparceiro : SyncEntity
    {
        [Key] [Column("IDTIPOPARCEIRO")]
        public long IDTipoParceiro { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("CODIGO")]
        public int? Codigo { get; set; }
        [Column("COR")]
        public string Cor { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        /// <summary>Partners of this type must have a note on their sites (the site screen asks for it).</summary>
        [Column("OBRIGATORIOINFORMAROBSERVACAONOLOCAL")]
        [SqliteDefault("0")]
        public bool ObrigatorioInformarObservacaoNoLocal { get; set; }
        [Column("USINA", TypeName = "NUMERIC")]
        public string Usina { get; set; }
    }
}
