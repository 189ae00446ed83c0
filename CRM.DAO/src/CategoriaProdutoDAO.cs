/*
 * Loads and saves CategoriaProduto rows in the CATEGORIAPRODUTO table. New records and the main
 * listing are scoped to the group and branch held in Contexto.Instance. Salvar sets the ID, the
 * next CODIGO, the group and the branch only for records that GetGenericExists does not find, then
 * calls SaveChanges. The other two queries read only rows with ATIVO = 1: one finds categories
 * that share a display order, and the other runs an optional description search.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class CategoriaProdutoDAO : AbstractDAO<CategoriaProduto>
    {
        public CategoriaProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// The group and branch are read from Contexto.Instance at call time, so the result follows
        /// whichever context is current.
        /// </summary>
        public List<CategoriaProduto> GetListCategoriaProdutoByIDGrupoEmpresarialEFilialContexto()
        {
            using (var dContext = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                dContext.SQL = $@"SELECT
	                                {GetStringPersistableAttributes("CP")}
                                FROM
	                                CATEGORIAPRODUTO CP
                                WHERE CP.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                AND CP.IDFILIAL = @IDFILIAL";

                dContext.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                dContext.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;

                return dContext.Open<CategoriaProduto>();
            }
        }

        public void Salvar(CategoriaProduto CategoriaProduto)
        {
            bool Existe = GetGenericExists(CategoriaProduto);

            // Found records keep their stored ID, code, group and branch. A record that is not
            // found gets all four assigned, so any Codigo set by the caller is replaced.
            if (!Existe)
            {
                CategoriaProduto.IDCategoriaProduto = Controller.GetNextID(CategoriaProduto.__TableName, "");
                CategoriaProduto.Codigo = Controller.GetProxCodigo(CategoriaProduto.__TableName, "CODIGO");
                CategoriaProduto.IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;
                CategoriaProduto.IDFilial = Contexto.Instance.IDFilial;
            }

            SaveChanges(CategoriaProduto);
        }

        /// <summary>
        /// Ordem 3 with ID 10 returns every other active category at order 3, so an empty list
        /// means no other active category uses that order. Unlike the first query, this one has no
        /// group or branch filter.
        /// </summary>
        public List<CategoriaProduto> GetByOrdemAtivo(int Ordem, long IDCategoriaProduto)
        {

            using (var dContext = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                dContext.SQL = $@"SELECT
	                                {GetStringPersistableAttributes("CP")}
                                FROM
	                                CATEGORIAPRODUTO CP
                                WHERE CP.ORDEMAPRESENTACAO = @ORDEMAPRESENTACAO
                                AND CP.ATIVO = 1
                                AND CP.IDCATEGORIAPRODUTO != @IDCATEGORIAPRODUTO";

                dContext.ParamByName["ORDEMAPRESENTACAO"] = Ordem;
                dContext.ParamByName["IDCATEGORIAPRODUTO"] = IDCategoriaProduto;

                return dContext.Open<CategoriaProduto>();
            }
        }

        public List<CategoriaProduto> GetListCategoriasAtivas(string q)
        {
            string Criterio = string.Empty;

            // The clause here and the parameter below use the same IsNullOrEmpty test, so
            // @DESCRICAO is bound exactly when the SQL references it. A null or empty q returns
            // all active categories.
            if (!string.IsNullOrEmpty(q))
            {
                Criterio = @" AND UPPER(CP.DESCRICAO) LIKE @DESCRICAO";
            }

            using (var dContext = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                dContext.SQL = $@"SELECT
	                                {GetStringPersistableAttributes("CP")}
                                FROM
	                                CATEGORIAPRODUTO CP
                                WHERE CP.ATIVO = 1
                                {Criterio}";

                if (!string.IsNullOrEmpty(q))
                {
                    // Both sides are upper-cased, so the match ignores case: q "bol" becomes
                    // "%BOL%".
                    dContext.ParamByName["DESCRICAO"] = "%" + q.ToUpper() + "%";
                }

                return dContext.Open<CategoriaProduto>();
            }
        }
    }
}
