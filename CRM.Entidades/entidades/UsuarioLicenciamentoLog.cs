using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOLICENCIAMENTOLOG")]
    public class UsuarioLicenciamentoLog : SyncEntity
    {
        [Key] [Column("IDUSUARIOLICENCIAMENTOLOG")]
        public long IDUsuarioLicenciamentoLog { get; set; }
    }
}
