using SQLite;

namespace com.pelnedex.crm.domain.usuario
{
    /// <summary>
    /// App user (USUARIO); dbid is the id of the device database the user's records come from.
    /// </summary>
    [Table("USUARIO")]
    public class Usuario
    {
        [PrimaryKey, Column("IDUSUARIO")]
        public long idUsuario { get; set; }
        [Column("IDPARCEIRO")]
        public long? idParceiro { get; set; }
        [Column("LOGIN")]
        public string login { get; set; }
        [Column("NOME")]
        public string nome { get; set; }
        [Column("SENHA")]
        public string senha { get; set; }
        [Column("EMAIL")]
        public string email { get; set; }
        [Column("DESCRICAO")]
        public string descricao { get; set; }
        [Column("DBID")]
        public decimal dbid { get; set; }
        [Column("AUTOLOGIN")]
        public bool? autoLogin { get; set; }
        [Column("LEMBRARSENHA")]
        public bool? lembrarSenha { get; set; }
        [Column("LICENCIADO")]
        public bool? licenciado { get; set; }
        /// <summary>The licence field as the menu's licence check reads it (decoded there).</summary>
        [Ignore]
        public string Licenciado => licenciado?.ToString();
        [Column("ROOT")]
        public bool? root { get; set; }
        [Column("EXIBESEGMENTACAO")]
        public int? exibeSegmentacao { get; set; }
        /// <summary>
        /// Non-zero when the user's visits are sent to the server as soon as they are closed.
        /// </summary>
        [Column("ENVIAATENDIMENTOAUTOMATICO")]
        public int enviaAtendimentoAutomatico { get; set; }

        public override string ToString()
        {
            return this.nome;
        }
    }
}
