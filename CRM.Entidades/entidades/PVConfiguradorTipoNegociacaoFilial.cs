using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVCONFIGURADORTIPONEGOCIACAOFILIAL")]
    public class PVConfiguradorTipoNegociacaoFilial : SyncEntity
    {
        [Key] [Column("IDPVCONFIGURADORTIPONEGOCIACAOFILIAL")]
        public long IDPVConfiguradorTipoNegociacaoFilial { get; set; }
        [Column("CHAVEERP")]
        public string ChaveErp { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDFILIAL")]
        public long IDFilial { get; set; }
        [Column("IDPVCONFIGURADORTIPONEGOCIACAO")]
        public long IDPVConfiguradorTipoNegociacao { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
    }
}
