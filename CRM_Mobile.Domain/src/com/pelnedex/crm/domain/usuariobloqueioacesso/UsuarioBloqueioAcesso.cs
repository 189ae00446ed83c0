using System;
using SQLite;

namespace com.pelnedex.crm.domain.usuariobloqueioacesso
{
    /// <summary>
    /// Period in which a user's access is blocked.
    /// </summary>
    [Table("USUARIOBLOQUEIOACESSO")]
    public class UsuarioBloqueioAcesso
    {
        [PrimaryKey, Column("IDUSUARIOBLOQUEIOACESSO")]
        public long idUsuarioBloqueioAcesso { get; set; }

        [Column("IDUSUARIO")]
        public long? idUsuario { get; set; }

        [Column("DATAINICIO")]
        public DateTime? dataInicio { get; set; }

        [Column("DATATERMINO")]
        public DateTime? dataTermino { get; set; }

        [Column("BLOQUEADO")]
        public bool bloqueado { get; set; }
    }
}
