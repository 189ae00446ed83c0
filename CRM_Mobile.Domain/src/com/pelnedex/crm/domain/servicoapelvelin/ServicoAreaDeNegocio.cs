/*
 * Maps one row linking IDServico to IDAreaDeNegocio through two nullable ids, with description and
 * active flag; ToString returns the description.
 */
using SQLite;


namespace com.pelnedex.crm.domain.servicoapelvelin
{
    public class ServicoAreaDeNegocio
    {
        /// <summary>
        /// The key starts at -1 until a row or caller sets it.
        /// </summary>
        [ColumnAttribute("IDSERVICOAREADENEGOCIO")]
        public long IDServicoAreaDeNegocio { get; set; } = -1;

        [ColumnAttribute("IDSERVICO")]
        public long? IDServico { get; set; }

        [ColumnAttribute("IDAREADENEGOCIO")]
        public long? IDAreaDeNegocio { get; set; }

        [ColumnAttribute("DESCRICAO")]
        public string Descricao { get; set; }

        [ColumnAttribute("ATIVO")]
        public bool Ativo { get; set; }

        public override string ToString()
        {
            return Descricao;
        }
    }
}
