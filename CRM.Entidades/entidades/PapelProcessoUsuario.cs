using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PAPELPROCESSOUSUARIO")]
    public class PapelProcessoUsuario : SyncEntity
    {
        [Key] [Column("IDPAPELPROCESSOUSUARIO")]
        public long IDPapelProcessoUsuario { get; set; }
    }
}
