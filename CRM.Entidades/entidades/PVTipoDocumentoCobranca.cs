using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVTIPODOCUMENTOCOBRANCA")]
    public class PVTipoDocumentoCobranca : SyncEntity
    {
        [Key] [Column("IDPVTIPODOCUMENTOCOBRANCA")]
        public long IDPVTipoDocumentoCobranca { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("PERMITECOMPOSICAOVALORDEENTRADA")]
        public decimal PermiteComposicaoValorDeEntrada { get; set; }
        [Column("VALORMINIMODAPARCELA")]
        public decimal? ValorMinimoDaParcela { get; set; }
    }
}
