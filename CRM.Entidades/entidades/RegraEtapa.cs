using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("REGRAETAPA")]
    public class RegraEtapa : SyncEntity
    {
        [Key] [Column("IDREGRAETAPA")]
        public long IDRegraEtapa { get; set; }
        [Column("ALTERACAOVALORFRETE")]
        public decimal? Alteracaovalorfrete { get; set; }
        [Column("COMOAPROVAETAPA")]
        public string Comoaprovaetapa { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("DUPLODOMICILIO")]
        public string Duplodomicilio { get; set; }
        [Column("IDREGRA")]
        public long? IDRegra { get; set; }
        [Column("OBRIGATORIA")]
        public bool? Obrigatoria { get; set; }
        [Column("ORDEM")]
        public int? Ordem { get; set; }
        [Column("RE")]
        public string Re { get; set; }
        [Column("TIPODEFAIXA")]
        public int? Tipodefaixa { get; set; }
        [Column("VERIFICADATAVALIDADE")]
        public string Verificadatavalidade { get; set; }
        [Column("VERIFICADATAVENCIMENTOSUPERIORTABELA")]
        public string Verificadatavencimentosuperiortabela { get; set; }
        [Column("VERIFICALOCALRESTRITO")]
        public string Verificalocalrestrito { get; set; }
        [Column("VERIFICAPERCENTUALDESCONTOMAXIMO")]
        public decimal? Verificapercentualdescontomaximo { get; set; }
        [Column("VERIFICAPERCENTUALDESCONTOOFERTA")]
        public decimal? Verificapercentualdescontooferta { get; set; }
        [Column("VERIFICARMARGEMMINIMA")]
        public string Verificarmargemminima { get; set; }
    }
}
