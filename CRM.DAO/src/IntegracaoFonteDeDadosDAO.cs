/*
 * Stores and reads Integracaofontededados rows. It passes single-row get, save and delete to
 * AbstractDAO and adds one listing filtered by TIPO.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class IntegracaoFonteDeDadosDAO : AbstractDAO<Integracaofontededados>
    {
        public IntegracaoFonteDeDadosDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Get, Salvar and Remover only forward to GetGeneric, SaveChanges and Remove, so their
        /// behaviour on a missing id comes from AbstractDAO.
        /// </summary>
        public Integracaofontededados Get(long IDIntegracaofontededados)
        {
            return GetGeneric(IDIntegracaofontededados);
        }

        public void Salvar(Integracaofontededados Integracaofontededados)
        {
            this.SaveChanges(Integracaofontededados);
        }

        public void Remover(long IDIntegracaofontededados)
        {
            this.Remove(IDIntegracaofontededados);
        }

        public List<Integracaofontededados> GetListFonteDeDados(long? IDGrupoEmpresarial, string Tipo)
        {
            using(ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Selects every persistable column and keeps the rows whose TIPO equals Tipo
                // exactly, bound as a parameter.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                              FROM INTEGRACAOFONTEDEDADOS
                              WHERE TIPO = @TIPO";

                oSQL.ParamByName["TIPO"] = Tipo;

                return oSQL.Open<Integracaofontededados>();
            }
        }
    }
}
