/*
 * Reads the ETAPALEAD table and answers the checks a stage needs before it is saved. It lists all
 * rows and reports whether another active row already uses a given order or description. It also
 * computes the next free order number. Each method opens and disposes its own query object on the
 * DAO's TransactionDB.
 */
using CRM.DAO.utils;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Métodos de Acesso a Informações da tabela EtapaLead relacionados
    /// </summary>    
    public class EtapaLeadDAO : AbstractDAO<EtapaLead>
    {
        public EtapaLeadDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Returns every row, active or not, with no ORDER BY.
        /// </summary>
        public List<EtapaLead> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() +
                            @"        FROM ETAPALEAD";
                return oSQL.Open<EtapaLead>();
            }
        }

        /// <summary>
        /// Excludes the stage's own ID so that saving a stage unchanged does not flag itself, and
        /// counts only rows with ATIVO = 1. Any count above zero means the order is taken.
        /// </summary>
        public bool VerificaOrdemJaCadastrada(long IDEtapaLead, int Ordem)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT COUNT(IDETAPALEAD)
                                FROM ETAPALEAD
                                WHERE IDETAPALEAD <> @IDETAPALEAD AND ORDEM = @ORDEM AND ATIVO = 1";
                oSQL.ParamByName["IDETAPALEAD"] = IDEtapaLead;
                oSQL.ParamByName["ORDEM"] = Ordem;
                int qtdRegistros = oSQL.OpenFirstOrDefault<int>();
                return qtdRegistros > 0;
            }
        }

        /// <summary>
        /// Inactive rows count, but orders of zero or below are ignored. COALESCE makes a table
        /// with no positive order return 1; for example, orders 1, 2 and 5 give 6.
        /// </summary>
        public int BuscarProximaOrdem()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT COALESCE(MAX(ORDEM), 0) + 1
                                FROM ETAPALEAD WHERE ORDEM > 0";
                return oSQL.OpenFirstOrDefault<int>();
            }
        }

        /// <summary>
        /// Same rule as VerificaOrdemJaCadastrada, applied to DESCRICAO: the stage itself is
        /// excluded and only active rows count.
        /// </summary>
        public bool VerificaDescricaoJaCadastrada(long IDEtapaLead, string Descricao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT COUNT(IDETAPALEAD)
                                FROM ETAPALEAD
                                WHERE IDETAPALEAD <> @IDETAPALEAD AND DESCRICAO = @DESCRICAO AND ATIVO = 1";
                oSQL.ParamByName["IDETAPALEAD"] = IDEtapaLead;
                oSQL.ParamByName["DESCRICAO"] = Descricao;
                int qtdRegistros = oSQL.OpenFirstOrDefault<int>();
                return qtdRegistros > 0;
            }
        }
    }

}
