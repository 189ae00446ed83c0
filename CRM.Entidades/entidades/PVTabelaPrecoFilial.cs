using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVTABELAPRECOFILIAL")]
    public class PVTabelaPrecoFilial : SyncEntity
    {
        [Key] [Column("IDPVTABELAPRECOFILIAL")]
        public long IDPVTabelaPrecoFilial { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime? DataHoraInicioVigencia { get; set; }
        [NotMapped]
        public DateTime Datahoracadastro { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDPVTABELAPRECO")]
        public long? IDPVTabelaPreco { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [NotMapped]
        public long idusuariocadastro { get; set; }
    }
}
