using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONVERSORMOEDASCOTACAOSAFRA")]
    public class ConversorMoedasCotacaoSafra : SyncEntity
    {
        [Key] [Column("IDCONVERSORMOEDASCOTACAOSAFRA")]
        public long IDConversorMoedasCotacaoSafra { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDCONVERSORMOEDASCOTACAO")]
        public long IDConversorMoedasCotacao { get; set; }
        [Column("IDSAFRA")]
        public long IDSafra { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
    }
}
