/*
 * Maps a business area row keyed by IDAreaDeNegocio, with an integer code, a description and an
 * integer active value; the description is its display text.
 */
using SQLite;

namespace com.pelnedex.crm.domain.areadenegocio
{
    /// <summary>
    ///     classe de dados da area de negócio
    /// </summary>
    public class AreaDeNegocio
    {
        [PrimaryKey]
        [Column("IDAREADENEGOCIO")]
        public long IDAreaDeNegocio { get; set; }

        [Column("CODIGO")]
        public int Codigo { get; set; }

        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Column("ATIVO")]
        public int Ativo { get; set; }

        public override string ToString()
        {
            return Descricao;
        }
    }
}
