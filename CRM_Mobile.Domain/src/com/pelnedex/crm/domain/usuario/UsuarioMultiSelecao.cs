using SQLite;

namespace com.pelnedex.crm.domain.usuario
{
    /// <summary>
    /// User offered in a multi-select list.
    /// </summary>
    public class UsuarioMultiSelecao
    {
        [Column("IDUSUARIO")]
        public long Id { get; set; }

        [Column("LOGIN")]
        public string Login { get; set; }

        [Column("NOME")]
        public string Nome { get; set; }

        [Column("EMAIL")]
        public string Email { get; set; }

        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }

        [Ignore]
        public string codigo { get; set; }

        /// <summary>
        /// Whether the user is ticked in the picker.
        /// </summary>
        [Ignore]
        public bool Checked { get; set; }

        public override string ToString() => Nome;
    }
}
