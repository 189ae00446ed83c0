using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONVERSORMOEDAS")]
    public class ConversorMoedas : SyncEntity
    {
        [Key] [Column("IDCONVERSORMOEDAS")]
        public long IDConversorMoedas { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDPVMOEDADESTINO")]
        public long IDPVMoedaDestino { get; set; }
        [Column("IDPVMOEDAORIGEM")]
        public long IDPVMoedaOrigem { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
    }
}
