using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TABELACOMISSAOFAIXA")]
    public class TabelaComissaoFaixa : SyncEntity
    {
        [Key] [Column("IDTABELACOMISSAOFAIXA")]
        public long IDTabelaComissaoFaixa { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDCLASSEDEPRODUTO")]
        public long? IDClasseDeProduto { get; set; }
        [Column("IDTABELACOMISSAO")]
        public long? IDTabelaComissao { get; set; }
        [Column("TIPOFAIXA")]
        public int? TipoFaixa { get; set; }
    }
}
