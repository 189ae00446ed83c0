/*
 * Reads product-to-category links for a grid synchronously, with product and category
 * descriptions, for the current branch and business group.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class ContainerBuscaProdutoCategoriaDAO : AbstractDAO<ContainerBuscaProdutoCategoria>
    {

		public ContainerBuscaProdutoCategoriaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
			: base(TransactionDB, Controller)
		{
		}

		public List<ContainerBuscaProdutoCategoria> GetListGrid()
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
			{
				oSQL.SQL = @"SELECT 
                                    PC.IDPRODUTOCATEGORIA as IDPRODUTOCATEGORIA,
	                                P.DESCRICAO AS PRODUTO,
	                                CP.DESCRICAO AS CATEGORIA
	                                FROM PRODUTOCATEGORIA PC
	                                INNER JOIN PRODUTO P ON P.IDPRODUTO = PC.IDPRODUTO
	                                INNER JOIN CATEGORIAPRODUTO CP ON CP.IDCATEGORIAPRODUTO = PC.IDCATEGORIAPRODUTO
	                                WHERE PC.IDFILIAL = @IDFILIAL
	                                AND PC.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                    ";
				oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;
				oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
				return oSQL.Open<ContainerBuscaProdutoCategoria>();
			}
		}
	}
}
