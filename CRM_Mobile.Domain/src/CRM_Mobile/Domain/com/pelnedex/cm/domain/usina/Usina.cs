/*
 * Maps a Usina row that belongs to idGrupoUsina, with a decimal code, a non-nullable registration
 * date and a user id. No property is marked as the primary key, and ToString shows descricao.
 */
using System;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.usina
{
    public class Usina
    {
        [SQLite.Column("DESCRICAO")]
        public string descricao { get; set; }

        [SQLite.Column("IDGrupoUsina")]
        public long idGrupoUsina { get; set; }

        [SQLite.Column("CODIGO")]
        public decimal codigo { get; set; }

        [SQLite.Column("DATAHORACADASTRO")]
        public DateTime dataCadastro { get; set; }

        [SQLite.Column("IDUSUARIO")]
        public long idUsuario { get; set; }

        public override string ToString()
        {
            return descricao;
        }
    }
}
