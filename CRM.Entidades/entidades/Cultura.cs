using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CULTURA")]
    public class Cultura : SyncEntity
    {
        [Key] [Column("IDCULTURA")]
        public long IDCultura { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("CHAVEERP")]
        public string ChaveErp { get; set; }
        [Column("CHAVEIBGE")]
        public string Chaveibge { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("IDUNIDADEMEDIDAESPACAMENTO")]
        public long? Idunidademedidaespacamento { get; set; }
        [Column("IDUNIDADEMEDIDAPRODUTIVIDADE")]
        public long? Idunidademedidaprodutividade { get; set; }
        [Column("IDUNIDADEMEDIDASEMEADURA")]
        public long? Idunidademedidasemeadura { get; set; }
        [Column("IDUNIDADEMEDIDASEMEADURAAREA")]
        public long? Idunidademedidasemeaduraarea { get; set; }
        [Column("NOMENCLATURAAREAPLANOSAFRA")]
        public decimal? NomenclaturaAreaPlanoSafra { get; set; }
        [Column("PERENE")]
        public bool Perene { get; set; }
        [Column("PRODUTIVIDADEMEDIA")]
        public decimal? ProdutividadeMedia { get; set; }
        [Column("VALORMEDIOMAQUINA", TypeName = "NUMERIC")]
        public decimal? Valormediomaquina { get; set; }
        public override string ToString() => Descricao;
    }
}
