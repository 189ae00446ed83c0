using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOCENTRODECUSTO")]
    public class Usuariocentrodecusto : SyncEntity
    {
        [Key] [Column("IDUSUARIOCENTRODECUSTO")]
        public long IDUsuariocentrodecusto { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDCENTRODECUSTO")]
        public long? IDCentrodecusto { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
    }
}
