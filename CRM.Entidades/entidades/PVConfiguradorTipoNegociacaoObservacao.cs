using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVCONFIGURADORTIPONEGOCIACAOOBSERVACAO")]
    public class PVConfiguradorTipoNegociacaoObservacao : SyncEntity
    {
        [Key] [Column("IDPVCONFIGURADORTIPONEGOCIACAOOBSERVACAO")]
        public long IDPVConfiguradorTipoNegociacaoObservacao { get; set; }
    }
}
