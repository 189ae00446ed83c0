using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURACOES")]
    public class Configuracao : SyncEntity
    {
        [Key] [Column("IDCONFIGURACOES")]
        public long IDConfiguracao { get; set; }
        [Column("CHAVE")]
        public string Chave { get; set; }
        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }
        [Column("VALOR")]
        public string Valor { get; set; }
        [Column("VALOR")]
        public string valor { get; set; }
    }
}
