/*
 * Maps one user-group row with id and description; ToString returns the description.
 */
using SQLite;

namespace com.pelnedex.crm.domain.grupousuario
{
    public class GrupoUsuario
    {
        [ColumnAttribute("IDGRUPOUSUARIO")]
        public long idGrupoUsuario { get; set; }

        [ColumnAttribute("DESCRICAO")]
        public string descricao { get; set; }

        /// <summary>
        /// codigo and ativo are nullable, so NULL columns load as null instead of 0.
        /// </summary>
        [ColumnAttribute("CODIGO")]
        public int? codigo { get; set; }

        [ColumnAttribute("ATIVO")]
        public decimal? ativo { get; set; }

        public override string ToString()
        {
            return descricao;
        }
    }
}
