using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("REGRAETAPAFAIXACLASSEDEPRODUTO")]
    public class RegraEtapaFaixaClasseDeProduto : SyncEntity
    {
        [Key] [Column("IDREGRAETAPAFAIXACLASSEDEPRODUTO")]
        public long IDRegraEtapaFaixaClasseDeProduto { get; set; }
    }
}
