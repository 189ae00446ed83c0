/*
 * Persists and looks up AppProdutorRegistroAtualizar rows. Get, save and remove by ID are
 * delegated to the base DAO, and one extra query finds a record by its ERP key together with a
 * service name.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades.AppProdutor;

namespace CRM.DAO.dao
{
    public class AppProdutorRegistroAtualizarDAO : AbstractDAO<AppProdutorRegistroAtualizar>
    {

        public AppProdutorRegistroAtualizarDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
         : base(TransactionDB, Controller)
        {
        }

        public AppProdutorRegistroAtualizar Get(long IDAppProdutorRegistroAtualizar)
        {
            return GetGeneric(IDAppProdutorRegistroAtualizar);
        }

        public void Salvar(AppProdutorRegistroAtualizar AppProdutorRegistroAtualizar)
        {
            this.SaveChanges(AppProdutorRegistroAtualizar);
        }

        public void Remover(long IDAppProdutorRegistroAtualizar)
        {
            this.Remove(IDAppProdutorRegistroAtualizar);
        }

        /// <summary>
        /// Both values are bound as parameters and must match exactly. When several rows share the
        /// pair, only the first returned is kept; when none match, the result is the default of
        /// OpenFirstOrDefault.
        /// </summary>
        public AppProdutorRegistroAtualizar GetByChaveErpEServico(string ChaveErp, string NomeServico)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                              FROM APPPRODUTORREGISTROATUALIZAR
                              WHERE CHAVEERPREGISTRO = @CHAVEERP
                                    AND NOMESERVICO = @NOMESERVICO";
                oSQL.ParamByName["CHAVEERP"] = ChaveErp;
                oSQL.ParamByName["NOMESERVICO"] = NomeServico;

                return oSQL.OpenFirstOrDefault<AppProdutorRegistroAtualizar>();
            }
        }
    }
}
