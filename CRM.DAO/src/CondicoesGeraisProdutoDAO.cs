using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class CondicoesGeraisProdutoDAO : AbstractDAO<CondicoesGeraisProduto>
    {
        public CondicoesGeraisProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
                : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Retorna a Condicao Geral de Produto de acordo com o ID solicitado
        /// </summary>
        /// <param name="IDCondicoesGeraisProduto"></param>
        /// <returns></returns>
        public CondicoesGeraisProduto Get(long IDCondicoesGeraisProduto)
        {
            return base.GetGeneric(IDCondicoesGeraisProduto);
        }

        public async Task<CondicoesGeraisProduto> GetAsync(long IDCondicoesGeraisProduto)
        {
            return await base.GetGenericAsync(IDCondicoesGeraisProduto);
        }

        /// <summary>
        /// Salva/Atualiza os dados de Condicao Geral de Produto
        /// </summary>
        /// <param name="CondicoesGeraisProduto"></param>
        public void Salvar(CondicoesGeraisProduto CondicoesGeraisProduto)
        {
            // Unlike the crop-monitoring DAOs, this draws no ID from Controller before saving.
            this.SaveChanges(CondicoesGeraisProduto);
        }

        public async Task SalvarAsync(CondicoesGeraisProduto CondicoesGeraisProduto)
        {
            await this.SaveChangesAsync(CondicoesGeraisProduto);
        }

        /// <summary>
        /// Remove a Condicao Geral de Produto do banco de dados
        /// </summary>
        /// <param name="IDCondicoesGeraisProduto"></param>
        public void Remover(long IDCondicoesGeraisProduto)
        {
            base.Remove(IDCondicoesGeraisProduto);
        }

        /// <summary>
        /// Retorna todas as Condicoes Gerais de Produto cadastradas
        /// </summary>
        /// <returns></returns>
        public List<CondicoesGeraisProduto> GetList()
        {
            // Reads every row of CONDICOESGERAISPRODUTO with no filter and no ORDER BY, so the
            // list order is whatever the database returns.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = string.Format(@"SELECT {0}
                                FROM CONDICOESGERAISPRODUTO", GetStringPersistableAttributes());

                return oSQL.Open<CondicoesGeraisProduto>();
            }
        }
    }
}
