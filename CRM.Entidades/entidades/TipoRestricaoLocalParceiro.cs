using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TIPORESTRICAOLOCALPARCEIRO")]
    public class TipoRestricaoLocalParceiro : SyncEntity
    {
        [Key] [Column("IDTIPORESTRICAOLOCALPARCEIRO")]
        public long IDTipoRestricaoLocalParceiro { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
    }
}
