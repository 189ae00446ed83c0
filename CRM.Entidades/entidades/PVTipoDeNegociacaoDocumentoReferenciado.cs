using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVTIPODENEGOCIACAODOCUMENTOREFERENCIADO")]
    public class PVTipoDeNegociacaoDocumentoReferenciado : SyncEntity
    {
        [Key] [Column("IDPVTIPODENEGOCIACAODOCUMENTOREFERENCIADO")]
        public long IDPVTipoDeNegociacaoDocumentoReferenciado { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
