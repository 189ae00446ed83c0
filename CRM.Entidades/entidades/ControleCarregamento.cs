using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONTROLECARREGAMENTO")]
    public class ControleCarregamento : SyncEntity
    {
        [Key] [Column("IDCONTROLECARREGAMENTO")]
        public long IDControleCarregamento { get; set; }
        [NotMapped]
        public long Codigo { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DESCRICAOTRANSPORTADORA")]
        public string DescricaoTransportadora { get; set; }
        [NotMapped]
        public long IDFilial { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }
        [NotMapped]
        public long IDUsuario { get; set; }
        [Column("STATUS")]
        public int? Status { get; set; }
    }
}
