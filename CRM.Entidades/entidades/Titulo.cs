using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TITULO")]
    public class Titulo : SyncEntity
    {
        [Key] [Column("IDTITULO")]
        public long IDTitulo { get; set; }
        [Column("DATAPAGAMENTO")]
        public DateTime? DataPagamento { get; set; }
        [Column("DATATERMINO")]
        public DateTime? DataTermino { get; set; }
        [Column("DATAVENCIMENTO")]
        public DateTime? DataVencimento { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("NUMEROPARCELA")]
        public string NumeroParcela { get; set; }
        [Column("NUMEROTITULO")]
        public string NumeroTitulo { get; set; }
        [Column("TIPODOCUMENTOCOBRANCA")]
        public string TipoDocumentoCobranca { get; set; }
        [Column("VALOR")]
        public decimal? Valor { get; set; }
        [Column("VALORABERTO")]
        public decimal? Valoraberto { get; set; }
        [Column("VALORPAGO")]
        public decimal? Valorpago { get; set; }
    }
}
