using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOPRODUTO")]
    public class UsuarioProduto : SyncEntity
    {
        [Key] [Column("IDUSUARIOPRODUTO")]
        public long IDUsuarioProduto { get; set; }
    }
}
