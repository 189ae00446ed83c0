/*
 * Maps a company id and name. ToString returns the name, which may be null.
 */
using SQLite;
using System.Linq.Expressions;

namespace com.pelnedex.crm.domain.empresa
{
    public class Empresa
    {
        [Column("IDEMPRESA")]
        public long idEmpresa { get; set; }

        [Column("NOME")]
        public string nome { get; set; }

        public override string ToString()
        {
            return nome;
        }
    }
}
