using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PROPOSTACREDITOVINCULO")]
    public class PropostaCreditoVinculo : SyncEntity
    {
        [Key] [Column("IDPROPOSTACREDITOVINCULO")]
        public long IDPropostaCreditoVinculo { get; set; }
        [Column("IDOPORTUNIDADE")]
        public long IDOportunidade { get; set; }
        [Column("IDPLANODEINSUMO")]
        public long IDPlanoDeInsumo { get; set; }
        [Column("IDPROPOSTACREDITO")]
        public long IDPropostaCredito { get; set; }
        [Column("IDPVPEDIDO")]
        public long IDPvPedido { get; set; }
    }
}
