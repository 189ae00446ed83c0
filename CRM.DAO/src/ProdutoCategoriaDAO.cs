/*
 * Saves ProdutoCategoria rows, which pair IDPRODUTO with IDCATEGORIAPRODUTO, reads them by
 * category or by a list of products, and deletes them by category. Every query is opened with the
 * DAO's TransactionDB.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;

namespace CRM.DAO.dao
{
    public class ProdutoCategoriaDAO : AbstractDAO<ProdutoCategoria>
    {
        public ProdutoCategoriaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// A row that GetGenericExists does not find gets a new ID from Controller.GetNextID, plus
        /// the current group and branch from Contexto.Instance, before it is saved. A row that
        /// already exists is saved as passed and keeps its stored IDs.
        /// </summary>
        public void Salvar(ProdutoCategoria ProdutoCategoria)
        {
            if (!GetGenericExists(ProdutoCategoria))
            {
                ProdutoCategoria.IDProdutoCategoria = Controller.GetNextID(ProdutoCategoria.__TableName);
                ProdutoCategoria.IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;
                ProdutoCategoria.IDFilial = Contexto.Instance.IDFilial;
            }
            SaveChanges(ProdutoCategoria);
        }

        public List<ProdutoCategoria> GetListProdutoCategoriaByIDCategoria(long IDCategoriaProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {base.GetStringPersistableAttributes("PC")} 
                                FROM PRODUTOCATEGORIA PC
                               WHERE PC.IDCATEGORIAPRODUTO = @IDCATEGORIAPRODUTO";

                oSQL.ParamByName["IDCATEGORIAPRODUTO"] = IDCategoriaProduto;

                return oSQL.Open<ProdutoCategoria>();
            }
        }

        public List<ProdutoCategoria> GetListByListIDProduto(List<long> listIDSProdutos)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The product IDs are written into the SQL text rather than bound as parameters;
                // for example [3, 7] becomes IN (3,7). The list needs at least one element for the
                // IN list to have content.
                oSQL.SQL = $@"SELECT {base.GetStringPersistableAttributes("PC")} 
                                FROM PRODUTOCATEGORIA PC
                               WHERE PC.IDPRODUTO IN ({string.Join<long>(",", listIDSProdutos)})";

                return oSQL.Open<ProdutoCategoria>();
            }
        }

        public void RemoverByCategoria(long IDCategoriaProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Deletes all rows of the category in one statement, whatever product each row
                // points to.
                oSQL.SQL = $@"DELETE FROM PRODUTOCATEGORIA PC
                                WHERE PC.IDCATEGORIAPRODUTO = @IDCATEGORIAPRODUTO";

                oSQL.ParamByName["IDCATEGORIAPRODUTO"] = IDCategoriaProduto;
                oSQL.ExecSQL();
            }
        }
    }
}
