/*
 * Reads and writes ConfiguradorVinculoLocal rows of CONFIGURADORVINCULOLOCAL with hand-written SQL
 * instead of the base SaveChanges. Salvar works as an upsert: it looks the row up by
 * IDConfiguradorVinculoLocal through Get, then calls Inserir when no row exists or Atualizar
 * otherwise. The reads list the two columns explicitly. Every call opens its own ISQLQuery on the
 * shared TransactionDB, so the lookup and the write run as separate statements.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfiguradorVinculoLocalDAO : AbstractDAO<ConfiguradorVinculoLocal>
    {
        public ConfiguradorVinculoLocalDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }
        /// <summary>
        /// For example, with ID 5 and no such row, Get returns null and Inserir adds a row with ID
        /// 5. A second call finds that row, so Atualizar rewrites FORMADEVINCULOLOCAL. The ID is
        /// always taken from the object, never generated here, and the boolean results of Inserir
        /// and Atualizar are not returned.
        /// </summary>
        public void Salvar(ConfiguradorVinculoLocal ConfiguradorVinculoLocal)
        {
            if (Get(ConfiguradorVinculoLocal.IDConfiguradorVinculoLocal) == null)
                Inserir(ConfiguradorVinculoLocal);
            else
                Atualizar(ConfiguradorVinculoLocal);
        }

        /// <summary>
        /// Returns null when no row has the ID.
        /// </summary>
        public ConfiguradorVinculoLocal Get(long IDConfiguradorVinculoLocal)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDConfiguradorVinculoLocal, oSQL);
                return oSQL.OpenFirstOrDefault<ConfiguradorVinculoLocal>();

            }
        }

        /// <summary>
        /// Picks the row with the lowest ID, or returns null for an empty table.
        /// FORMADEVINCULOLOCAL is also selected a second time under the alias RESULTCONFIG, so a
        /// column with that name is available for mapping.
        /// </summary>
        public ConfiguradorVinculoLocal GetFirst()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetFirst(oSQL);
                return oSQL.OpenFirstOrDefault<ConfiguradorVinculoLocal>();

            }
        }

        private void PreparaSQLGet(long IDConfiguradorVinculoLocal, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT C.IDCONFIGURADORVINCULOLOCAL,
                                 C.FORMADEVINCULOLOCAL
                               FROM CONFIGURADORVINCULOLOCAL C	
                              WHERE C.IDCONFIGURADORVINCULOLOCAL = @IDCONFIGURADORVINCULOLOCAL";
            oSQL.ParamByName["IDCONFIGURADORVINCULOLOCAL"] = IDConfiguradorVinculoLocal;
        }

        private void PreparaSQLGetFirst(ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT C.IDCONFIGURADORVINCULOLOCAL,
                                 C.FORMADEVINCULOLOCAL, 
                                 C.FORMADEVINCULOLOCAL AS RESULTCONFIG
                               FROM CONFIGURADORVINCULOLOCAL C	
                              ORDER BY C.IDCONFIGURADORVINCULOLOCAL LIMIT 1";
        }

        /// <summary>
        /// The ID column is written explicitly from the object. The method returns true only when
        /// ExecSQL reports exactly one affected row.
        /// </summary>
        private bool Inserir(ConfiguradorVinculoLocal ConfiguradorVinculoLocal)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"INSERT
	                                INTO CONFIGURADORVINCULOLOCAL ( IDCONFIGURADORVINCULOLOCAL,		                                
		                                 FORMADEVINCULOLOCAL)
	                              VALUES (@IDCONFIGURADORVINCULOLOCAL,
	                                      @FORMADEVINCULOLOCAL)";

                oSQL.ParamByName["IDCONFIGURADORVINCULOLOCAL"] = ConfiguradorVinculoLocal.IDConfiguradorVinculoLocal;
                oSQL.ParamByName["FORMADEVINCULOLOCAL"] = ConfiguradorVinculoLocal.FormaDeVinculoLocal;


                return oSQL.ExecSQL() == 1;
            }
        }

        /// <summary>
        /// Changes only FORMADEVINCULOLOCAL and uses the ID as the key. It returns true only when
        /// exactly one row is updated, and false when the ID matches no row.
        /// </summary>
        private bool Atualizar(ConfiguradorVinculoLocal ConfiguradorVinculoLocal)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"UPDATE CONFIGURADORVINCULOLOCAL
	                                SET  FORMADEVINCULOLOCAL = @FORMADEVINCULOLOCAL	                                 
                                   WHERE IDCONFIGURADORVINCULOLOCAL = @IDCONFIGURADORVINCULOLOCAL";
                oSQL.ParamByName["IDCONFIGURADORVINCULOLOCAL"] = ConfiguradorVinculoLocal.IDConfiguradorVinculoLocal;
                oSQL.ParamByName["FORMADEVINCULOLOCAL"] = ConfiguradorVinculoLocal.FormaDeVinculoLocal;

                return oSQL.ExecSQL() == 1;
            }
        }
    }
}
