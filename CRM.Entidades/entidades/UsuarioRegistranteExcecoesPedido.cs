using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOREGISTRANTEEXCECOESPEDIDO")]
    public class UsuarioRegistranteExcecoesPedido : SyncEntity
    {
        [Key] [Column("IDUSUARIOREGISTRANTEEXCECOESPEDIDO")]
        public long IDUsuarioRegistranteExcecoesPedido { get; set; }
    }
}
