using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TABELADEPRECO")]
    public class TabelaDePreco : SyncEntity
    {
        [Key] [Column("IDTABELADEPRECO")]
        public long IDTabelaDePreco { get; set; }
        [Column("CODIGO")]
        public int? Codigo { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("DATALIMITEANTECIPACAO")]
        public DateTime? DataLimiteAntecipacao { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("DOLAR")]
        public bool? Dolar { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        /// <summary>The price table's id as order lines store it.</summary>
        [NotMapped]
        public long IDPVTabelaDePreco => IDTabelaDePreco;
    }
}
