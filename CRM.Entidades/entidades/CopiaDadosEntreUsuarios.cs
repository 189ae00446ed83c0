using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("COPIADADOSENTREUSUARIOS")]
    public class CopiaDadosEntreUsuarios : SyncEntity
    {
        [Key] [Column("IDCOPIADADOSENTREUSUARIOS")]
        public long IDCopiaDadosEntreUsuarios { get; set; }
        [NotMapped]
        public string Consistencia { get; set; }
        [Column("DATACOPIA")]
        public DateTime DataCopia { get; set; }
        [Column("IDUSUARIODACOPIA")]
        public long IDUsuarioDaCopia { get; set; }
        [Column("IDUSUARIODESTINO")]
        public long IDUsuarioDestino { get; set; }
        [Column("IDUSUARIOORIGEM")]
        public long IDUsuarioOrigem { get; set; }
        [Column("ITEMCOPIADO")]
        public string ItemCopiado { get; set; }
    }
}
