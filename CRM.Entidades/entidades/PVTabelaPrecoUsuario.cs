using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVTABELAPRECOUSUARIO")]
    public class PVTabelaPrecoUsuario : SyncEntity
    {
        [Key] [Column("IDPVTABELAPRECOUSUARIO")]
        public long IDPVTABELAPRECOUSUARIO { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime? DataHoraInicioVigencia { get; set; }
        [NotMapped]
        public DateTime Datahoracadastro { get; set; }
        [Column("IDPVTABELAPRECO")]
        public long? IDPVTABELAPRECO { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [NotMapped]
        public long idusuariocadastro { get; set; }
    }
}
