using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONVERSORMOEDASCOTACAO")]
    public class ConversorMoedasCotacao : SyncEntity
    {
        [Key] [Column("IDCONVERSORMOEDASCOTACAO")]
        public long IDConversorMoedasCotacao { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATAHORACOTACAO")]
        public DateTime DataHoraCotacao { get; set; }
        [Column("IDCONVERSORMOEDAS")]
        public long IDConversorMoedas { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("VALORCOTACAO")]
        public decimal ValorCotacao { get; set; }
    }
}
