using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FORMULADOR")]
    public class Formulador : SyncEntity
    {
        [Key] [Column("IDFORMULADOR")]
        public long IDFormulador { get; set; }
        [Column("CIDADE")]
        public string Cidade { get; set; }
        [Column("CODIFICACAO")]
        public string Codificacao { get; set; }
        [Column("DATAHORA")]
        public DateTime DataHora { get; set; }
        [Column("ENDERECO")]
        public string Endereco { get; set; }
        [Column("FILIAL")]
        public string Filial { get; set; }
        [Column("FORMULACAO")]
        public string Formulacao { get; set; }
        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }
        [Column("PARCEIRO")]
        public string Parceiro { get; set; }
    }
}
