using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVTABELAPRECOSAFRA")]
    public class PVTabelaPrecoSafra : SyncEntity
    {
        [Key] [Column("IDPVTABELAPRECOSAFRA")]
        public long IDPVTabelaPrecoSafra { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
    }
}
