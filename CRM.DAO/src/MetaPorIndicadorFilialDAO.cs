/*
 * Stores the links between a target and the branches it covers through the inherited generic DAO.
 * It loads a link by ID, lists all links of one target, saves and removes, all on the DAO's
 * TransactionDB.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class MetaPorIndicadorFilialDAO : AbstractDAO<MetaPorIndicadorFilial>
    {
        public MetaPorIndicadorFilialDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }        
        public async Task<MetaPorIndicadorFilial> GetAsync(long ID)
        {
            return await GetGenericAsync(ID, null, null);
        }
        /// <summary>
        /// The argument is bound to IDMETAPORINDICADOR, so it takes a target ID. Links come back
        /// newest first by DATAHORACADASTRO.
        /// </summary>
        public async Task<List<MetaPorIndicadorFilial>> GetListByIDMetaPorIndicadorAsync(long IDMetaPorIndicadorFilial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                     $@"SELECT 
                             {GetStringPersistableAttributes("MIF") }
                            FROM METAPORINDICADORFILIAL MIF
                            WHERE MIF.IDMETAPORINDICADOR = @IDMETAPORINDICADOR
                            ORDER BY MIF.DATAHORACADASTRO DESC";

                oSQL.ParamByName["IDMETAPORINDICADOR"] = IDMetaPorIndicadorFilial;
                return await oSQL.OpenAsync<MetaPorIndicadorFilial>(false);
            }
        }
        /// <summary>
        /// Stamps registration date and user only where GetGenericExists returns false, then saves
        /// synchronously. Unlike the target itself, no business group is set here.
        /// </summary>
        public void Salvar(MetaPorIndicadorFilial MetaPorIndicadorFilial)
        {
            if (!GetGenericExists(MetaPorIndicadorFilial))
            {
                MetaPorIndicadorFilial.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                MetaPorIndicadorFilial.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
            }
            SaveChanges(MetaPorIndicadorFilial);
        }
        public void Excluir(long IDMetaPorIndicadorFilial)
        {
            Remove(IDMetaPorIndicadorFilial);
        }
    }
}
