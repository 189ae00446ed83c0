using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOFINANCEIRAAPLICADA")]
    public class AvaliacaoFinanceiraAplicada : SyncEntity
    {
        [Key] [Column("IDAVALIACAOFINANCEIRAAPLICADA")]
        public long IDAvaliacaoFinanceiraAplicada { get; set; }
        [Column("DATAAVALIACAO")]
        public DateTime? DataAvaliacao { get; set; }
        [Column("IDAVALIACAOMAQUINAAPLICADA")]
        public long? IDAvaliacaoMaquinaAplicada { get; set; }
        [Column("IDUSUARIOAVALIADOR")]
        public long IDUsuarioAvaliador { get; set; }
        [Column("VALOR")]
        public decimal? Valor { get; set; }
    }
}
