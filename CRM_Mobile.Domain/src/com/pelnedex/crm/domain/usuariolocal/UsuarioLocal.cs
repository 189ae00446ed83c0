using System;
using SQLite;

namespace com.pelnedex.crm.domain.usuariolocal
{
    /// <summary>
    /// Place (partner address) a user attends, for a period.
    /// </summary>
    [Table("USUARIOLOCAL")]
    public class UsuarioLocal
    {
        [PrimaryKey, Column("IDUSUARIOLOCAL")]
        public long idUsuarioLocal { get; set; }

        [Column("IDLOCAL")]
        public long? idLocal { get; set; }

        [Column("IDUSUARIO")]
        public long? idUsuario { get; set; }

        [Column("DATAINICIOVIGENCIA")]
        public DateTime? dataInicioVigencia { get; set; }

        [Column("DATAFIMVIGENCIA")]
        public DateTime? dataFimVigencia { get; set; }

        [Column("CHAVEERP")]
        public string chaveErp { get; set; }
    }
}
