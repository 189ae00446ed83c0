using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("OPORTUNIDADEMOTIVODADONAOFECHAMENTO")]
    public class OportunidadeMotivoDadoNaoFechamento : SyncEntity
    {
        [Key] [Column("IDOPORTUNIDADEMOTIVODADONAOFECHAMENTO")]
        public long IDOportunidadeMotivoDadoNaoFechamento { get; set; }
        [Column("DADODENAOFECHAMENTO")]
        public decimal DadoDeNaoFechamento { get; set; }
        [Column("NOMENCLATURA")]
        public string Nomenclatura { get; set; }
    }
}
