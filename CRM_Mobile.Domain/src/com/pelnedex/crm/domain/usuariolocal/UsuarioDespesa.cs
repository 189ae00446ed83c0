using SQLite;

namespace com.pelnedex.crm.domain.usuariolocal
{
    /// <summary>
    /// Expense limit of a user for one kind of expense: per expense and per month.
    /// </summary>
    public class UsuarioDespesa
    {
        [Column("IDUSUARIO")]
        public long? IdUsuario { get; set; }

        [Column("IDDESPESA")]
        public long? IdDespesa { get; set; }

        [Column("VALOR")]
        public decimal Valor { get; set; }

        [Column("VALORMENSAL")]
        public decimal? ValorMensal { get; set; }
    }
}
