using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVCAMPANHAOFERTA")]
    public class PVCampanhaOferta : SyncEntity
    {
        [Key] [Column("IDPVCAMPANHAOFERTA")]
        public long IDPVCampanhaOferta { get; set; }
        [Column("API")]
        public bool API { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [NotMapped]
        public List<PVCampanhaOfertaTroca> ListaCampanhaOfertaTroca { get; set; }
        [NotMapped]
        public List<PVCampanhaTrocaItem> ListaCampanhaTrocaItem { get; set; }
        [NotMapped]
        public List<PVCampanhaOfertaClasseDeProduto> ListaClasse { get; set; }
        [Column("TIPOCAMPANHAOFERTA")]
        public PVTipoCampanhaOferta TipoCampanhaOferta { get; set; }
        [Column("VALORMINIMOCAMPANHA")]
        public decimal ValorMinimoCampanha { get; set; }
        public override string ToString() => Descricao;
    }
}
