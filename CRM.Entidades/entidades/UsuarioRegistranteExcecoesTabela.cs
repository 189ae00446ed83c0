using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOREGISTRANTEEXCECOESTABELA")]
    public class UsuarioRegistranteExcecoesTabela : SyncEntity
    {
        [Key] [Column("IDUSUARIOREGISTRANTEEXCECOESTABELA")]
        public long IDUsuarioRegistranteExcecoesTabela { get; set; }
        [Column("IDREGISTRANTE")]
        public long IDRegistrante { get; set; }
    }
}
