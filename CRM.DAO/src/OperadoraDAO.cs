/*
 * Data access for Operadora records, mixing the base class's generic load and save helpers with
 * hand-written SQL. The SQL runs through ISQLQuery objects created from the shared TransactionDB.
 * Each query object sits in a using block, so it is disposed once Open, OpenAsync or ExecSQL
 * returns. Full listings select the columns given by GetStringPersistableAttributes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using Microsoft.EntityFrameworkCore;

namespace CRM.DAO.dao
{
    public class OperadoraDAO : AbstractDAO<Operadora>
    {
        public OperadoraDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) 
            : base(TransactionDB, Controller)
        {
           
        }

        public List<Operadora> GetOperadoras()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT
	                        {GetStringPersistableAttributes()}
                             FROM OPERADORA";
                return oSQL.Open<Operadora>();
            }
        }

        public Operadora GetOperadora(long IdOperadora)
        {
            return this.GetGeneric(IdOperadora);
        }

        public async Task<Operadora> GetAsyncOperadora(long IdOperadora)
        {
            return await this.GetGenericAsync(IdOperadora);
        }


        public void Salvar(Operadora _operadora)
        {
            this.SaveChanges(_operadora);
        }

        public async Task SalvarAsync(Operadora _operadora)
        {
            await this.SaveChangesAsync(_operadora);
        }

        public void Excluir(long _IdOperadora)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                // The row to delete is chosen only by its key, which is bound as a parameter.
                oSQL.SQL = @"DELETE FROM OPERADORA WHERE IDOPERADORA = @IDOPERADORA";

                oSQL.ParamByName["IDOPERADORA"] = _IdOperadora;
                oSQL.ExecSQL();

            }
        }

        public bool isOperacaoInserir(Operadora _op)
        {
            // Returns true when no record with this id can be loaded, so the entity counts as new;
            // this costs one lookup through GetGeneric.
            if (this.GetOperadora(_op.IDOperadora) != null)
                return false;
            return true;
        }

        public List<Operadora> GetOperadorasPorDescricao(string descricao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                String strDescricao = "";

                // The filter is appended only for a non-empty description; otherwise every active
                // row is returned. For example, "vivo" becomes the parameter "%vivo%", and UPPER
                // on both sides makes the match ignore case.
                if (!string.IsNullOrEmpty(descricao))
                {
                    strDescricao = @" AND UPPER(DESCRICAO) LIKE UPPER(@DESCRICAO)";
                }

                oSQL.SQL = $@"SELECT
	                        {GetStringPersistableAttributes()}
                             FROM OPERADORA
                             WHERE ATIVO = 1
                             {strDescricao}";

                // This uses the same test as the SQL branch above, so the parameter is set only
                // when the query references @DESCRICAO.
                if (!string.IsNullOrEmpty(descricao))
                {
                    oSQL.ParamByName["DESCRICAO"] = "%" + descricao + "%";
                }

                return oSQL.Open<Operadora>();
            }
        }

        /// <summary>
        /// Takes no filter and returns every active operator, with only IDOPERADORA and DESCRICAO
        /// loaded.
        /// </summary>
        public async Task<List<Operadora>> GetOperadorasPorDescricaoAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT
	                        IDOPERADORA, DESCRICAO
                             FROM OPERADORA
                             WHERE ATIVO = 1";
                return await oSQL.OpenAsync<Operadora>(false);
            }
        }
    }
}
