using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Web access profiles linked to a sales funnel. This is the mobile profile DAO's structure
    /// applied to FUNILPERFILACESSOWEB.
    /// </summary>
    public class FunilPerfilAcessoWebDAO : AbstractDAO<FunilPerfilAcessoWeb>
    {
        public FunilPerfilAcessoWebDAO(CRM.DAO.interfaces.ITransactionDB TransactionDB = null,
               DralaTraController Controller = null)
               : base(TransactionDB, Controller)
        { }

        /// <summary>
        /// Busca uma lista da entidade pelo id do funil
        /// </summary>
        /// <param name="IDFunil"></param>
        /// <returns></returns>
        public List<FunilPerfilAcessoWeb> GetListByIDFunil(long IDFunil)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Filters on IDOPORTUNIDADE_FUNIL through the bound @IDFUNIL parameter. No match
                // gives an empty list.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM FUNILPERFILACESSOWEB
                                WHERE IDOPORTUNIDADE_FUNIL = @IDFUNIL";
                oSQL.ParamByName["IDFUNIL"] = IDFunil;

                return oSQL.Open<FunilPerfilAcessoWeb>();
            }
        }

        /// <summary>
        /// Busca uma única entidade
        /// </summary>
        /// <param name="IDFunilPerfilAcessoWeb"></param>
        /// <returns></returns>
        public FunilPerfilAcessoWeb Get(long IDFunilPerfilAcessoWeb)
        {
            // Looks up the row by primary key through the base class.
            return GetGeneric(IDFunilPerfilAcessoWeb);
        }

        /// <summary>
        /// Cria e atualiza a entidade no banco
        /// </summary>
        /// <param name="FunilPerfilAcessoWeb"></param>
        public void Salvar(FunilPerfilAcessoWeb FunilPerfilAcessoWeb)
        {
            SaveChanges(FunilPerfilAcessoWeb);
        }

        /// <summary>
        /// Deletes by primary key through the base class Remove.
        /// </summary>
        public void Remover(long IDFunilPerfilAcessoWeb)
        {
            Remove(IDFunilPerfilAcessoWeb);
        }
    }
}
