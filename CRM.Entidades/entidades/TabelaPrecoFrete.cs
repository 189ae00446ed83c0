using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TABELAPRECOFRETE")]
    public class TabelaPrecoFrete : SyncEntity
    {
        [Key] [Column("IDTABELAPRECOFRETE")]
        public long IDTabelaPrecoFrete { get; set; }
        [Column("CODIGO")]
        public decimal? Codigo { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("EXIBIRVALORPORTONELADA")]
        public bool ExibirValorPorTonelada { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }
        [Column("ILIKE")]
        public string Ilike { get; set; }
        [Column("SOMENTECLIENTESASSOCIADOS")]
        public SimNaoAmbosEnum SomenteClientesAssociados { get; set; }
        [Column("TBFRETE")]
        public string Tbfrete { get; set; }
        [Column("TIPOFRETE")]
        public int? TipoFrete { get; set; }
    }
}
