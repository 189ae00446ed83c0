using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PAPELPROCESSOUSUARIO")]
    public class PapelProcessoUsuario : SyncEntity
    {
        [Key] [Column("IDPAPELPROCESSOUSUARIO")]
        public long IDPapelProcessoUsuario { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime? DataHoraCadastro { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDPAPELPROCESSO")]
        public long? IDPapelProcesso { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
    }
}
