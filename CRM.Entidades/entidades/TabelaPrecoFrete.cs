using System.Collections.Generic;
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
        [Column("CHAVEERP")]
        public string ChaveERP { get; set; }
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
        /// <summary>Whether the unloading charge, the additional delivery charge and an edited base value
        /// apply, and whether the distance charged is shown.</summary>
        [Column("UTILIZARVALORDESCARGA")]
        public bool UtilizarValorDescarga { get; set; }
        [Column("UTILIZARVALORADICIONALENTREGA")]
        public bool UtilizarValorAdicionalEntrega { get; set; }
        [Column("EDITARVALORBASE")]
        public bool EditarValorBase { get; set; }
        [Column("EXIBIRDISTANCIACOBRAR")]
        public bool ExibirDistanciaCobrar { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
        [Column("IDPVMOEDA")]
        public long? IDPVMoeda { get; set; }
        /// <summary>The table's price bands, loaded by TabelaPrecoFreteBO.CarregarDependencias.</summary>
        [NotMapped]
        public List<FaixaPrecoFrete> ListaFaixaPrecoFrete { get; set; }
    }
}
