/*
 * Maps a pairing of a cost price-table access profile id with a web access profile id, and neither
 * property is marked as the primary key.
 */
namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.tabelaprecoperfilacessocusto
{
    public class TabelaPrecoPerfilAcessoCusto
    {
        [SQLite.Column("IDPERFILACESSOTABELADEPRECOCUSTO")]
        public long IdPerfilAcessoTabelaDePrecoCusto { get; set; }

        [SQLite.Column("IDPERFILACESSOWEB")]
        public long IdPerfilAcessoWeb { get; set; }
    }
}
