using System;
using SQLite;

namespace com.pelnedex.crm.domain.usuariofilial
{
    /// <summary>
    /// Branch a user works for, with the period of the link.
    /// </summary>
    public class UsuarioFilial
    {
        [PrimaryKey, Column("IDUSUARIOFILIAL")]
        public long idUsuarioFilial { get; set; }

        [Column("IDUSUARIO")]
        public long? idUsuario { get; set; }

        [Column("IDFILIAL")]
        public long idFilial { get; set; }

        [Column("DESCRICAO")]
        public string descricao { get; set; }

        [Column("IDEMPRESA")]
        public long? idEmpresa { get; set; }

        [Column("EMPRESA")]
        public string empresa { get; set; }

        [Column("CENTRODISTRIBUICAO")]
        public int centroDistribuicao { get; set; }

        [Column("ENVIAUSUARIOS")]
        public bool enviaUsuarios { get; set; }

        [Column("DATAINICIOVIGENCIA")]
        public DateTime? dataInicioVigencia { get; set; }

        [Column("DATAFIMVIGENCIA")]
        public DateTime? dataFimVigencia { get; set; }

        [Column("VIGENTE")]
        public bool vigente { get; set; }
        public override string ToString() => descricao;
    }
}
