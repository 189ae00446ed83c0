using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TIPOVEICULO")]
    public class TipoVeiculo : SyncEntity
    {
        [Key] [Column("IDTIPOVEICULO")]
        public long IDTipoVeiculo { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("CAPACIDADE")]
        public string Capacidade { get; set; }
        [NotMapped]
        public decimal Codigo { get; set; }
        [Column("CONSIDERACAPACIDADEMAXIMA")]
        public bool? ConsideraCapacidadeMaxima { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [NotMapped]
        public long IDFilial { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("TIPOCAPACIDADE")]
        public int? Tipocapacidade { get; set; }
        [Column("TV")]
        public string Tv { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
        /// <summary>The description followed by the capacity, when there is one.</summary>
        [NotMapped]
        public string DescricaoComCapacidade => string.IsNullOrWhiteSpace(Capacidade) ? Descricao : $"{Descricao} ({Capacidade})";
        public override string ToString() => DescricaoComCapacidade;
    }
}
