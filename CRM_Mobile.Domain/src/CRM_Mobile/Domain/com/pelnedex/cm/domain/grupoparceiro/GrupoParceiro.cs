/*
 * Maps one row keyed by IDGRUPOPARCEIRO to sqlite-net columns, with three change flags left
 * without a Column attribute; ToString gives Descricao so a bound list shows the description.
 */
using SQLite;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.grupoparceiro
{
    public class GrupoParceiro
    {
        [PrimaryKey, Column("IDGRUPOPARCEIRO")]
        public long IDGrupoParceiro { get; set; }

        [Column("CODIGO")]
        public long Codigo { get; set; }

        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        /// <summary>
        /// Ativo is an int column, not a bool, so callers compare it as a number.
        /// </summary>
        [Column("ATIVO")]
        public int Ativo { get; set; }

        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }

        [Column("CHAVEERP")]
        public string ChaveErp { get; set; }

        public bool novo { get; set; }

        public bool alterado { get; set; }

        public bool excluido { get; set; }

        public override string ToString()
        {
            // Returns null when Descricao is unset.
            return this.Descricao;
        }
    }
}
