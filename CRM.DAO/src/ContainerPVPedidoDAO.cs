/*
 * Loads one PVPEDIDO row by its key and maps it onto a ContainerPVPedido. The column list comes
 * from the persistable attributes of PVPedido, not of the container type.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System.Threading.Tasks;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ContainerPVPedidoDAO: AbstractDAO<ContainerPVPedido>
    {
        public async Task<ContainerPVPedido> GetAsync(long IDPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT 
	                            {GetStringPersistableAttributes(typeof(PVPedido))}
                            FROM PVPEDIDO
                            WHERE IDPVPEDIDO = @IDPVPEDIDO";
                // The id is bound as a named parameter, while the other DAOs here write their ids
                // straight into the SQL text.
                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;
                return await oSQL.OpenFirstOrDefaultAsync<ContainerPVPedido>();
            }
        }
    }
}
