using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVTABELAPRECOTIPOPARCEIRO")]
    public class PVTabelaPrecoTipoParceiro : SyncEntity
    {
        [Key] [Column("IDPVTABELAPRECOTIPOPARCEIRO")]
        public long IDPVTabelaPrecoTipoParceiro { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
    }
}
