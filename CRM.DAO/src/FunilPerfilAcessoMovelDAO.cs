using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Mobile access profiles linked to a sales funnel. Saving and removal use the base class
    /// helpers.
    /// </summary>
    public class FunilPerfilAcessoMovelDAO : AbstractDAO<FunilPerfilAcessoMovel>
    {
        public FunilPerfilAcessoMovelDAO(CRM.DAO.interfaces.ITransactionDB TransactionDB = null,
               DralaTraController Controller = null)
               : base(TransactionDB, Controller)
        { }

        /// <summary>
        /// Busca uma lista da entidade pelo id do funil
        /// </summary>
        /// <param name="IDFunil"></param>
        /// <returns></returns>
        public List<FunilPerfilAcessoMovel> GetListByIDFunil(long IDFunil)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The funnel ID is bound as a parameter. The column is IDOPORTUNIDADE_FUNIL, which
                // is not the same as the parameter name.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM FUNILPERFILACESSOMOVEL
                                WHERE IDOPORTUNIDADE_FUNIL = @IDFUNIL";
                oSQL.ParamByName["IDFUNIL"] = IDFunil;

                return oSQL.Open<FunilPerfilAcessoMovel>();
            }
        }

        /// <summary>
        /// Busca uma única entidade
        /// </summary>
        /// <param name="IDFunilPerfilAcessoMovel"></param>
        /// <returns></returns>
        public FunilPerfilAcessoMovel Get(long IDFunilPerfilAcessoMovel)
        {
            // Looks up the row by primary key through the base class.
            return GetGeneric(IDFunilPerfilAcessoMovel);
        }

        /// <summary>
        /// Cria e atualiza a entidade no banco
        /// </summary>
        /// <param name="FunilPerfilAcessoMovel"></param>
        public void Salvar(FunilPerfilAcessoMovel FunilPerfilAcessoMovel)
        {
            SaveChanges(FunilPerfilAcessoMovel);
        }

        /// <summary>
        /// Deletes by primary key through the base class Remove.
        /// </summary>
        public void Remover(long IDFunilPerfilAcessoMovel)
        {
            Remove(IDFunilPerfilAcessoMovel);
        }
    }
}
