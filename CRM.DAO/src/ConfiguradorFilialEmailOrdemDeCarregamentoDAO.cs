/*
 * Data access for per-branch e-mail settings of loading orders. Save and delete go straight to
 * AbstractDAO's SaveChanges and Remove. Every read selects the columns given by
 * GetStringPersistableAttributes and differs only in its WHERE or ORDER clause: by row key, by
 * parent configuration key, by branch, or the lowest-key row. Values are bound as named parameters
 * after the SQL text is assigned.
 */
using System.Collections.Generic;

using CRM.DAO.interfaces;
using CRM.DAO.contexto;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfiguradorFilialEmailOrdemDeCarregamentoDAO : AbstractDAO<ConfFilialEmailOrdemCarregamento>
    {
        public ConfiguradorFilialEmailOrdemDeCarregamentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { }

        public void Salvar(ConfFilialEmailOrdemCarregamento ConfFilialEmailOrdemCarregamento)
        {
            SaveChanges(ConfFilialEmailOrdemCarregamento);
        }
        public ConfFilialEmailOrdemCarregamento Get(long IDConfFilialEmailOrdemCarregamento)
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(IDConfFilialEmailOrdemCarregamento, oSQL);
                return oSQL.OpenFirstOrDefault<ConfFilialEmailOrdemCarregamento>();
            }
        }
        public void Excluir(long IDConfFilialEmailOrdemCarregamento)
        {
            // The base Remove handles deletion by key.
            Remove(IDConfFilialEmailOrdemCarregamento);
        }
        /// <summary>
        /// Returns every branch setting that belongs to the given parent e-mail configuration.
        /// </summary>
        public List<ConfFilialEmailOrdemCarregamento> GetList(long IDConfEmailOrdemCarregamento)
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM CONFFILIALEMAILORDEMCARREGAMENTO 
                               WHERE IDCONFEMAILORDEMCARREGAMENTO = @IDCONFEMAILORDEMCARREGAMENTO";

                oSQL.ParamByName["IDCONFEMAILORDEMCARREGAMENTO"] = IDConfEmailOrdemCarregamento;
                return oSQL.Open<ConfFilialEmailOrdemCarregamento>();
            }
        }

        /// <summary>
        /// Returns the lowest-key row, or the default value when the table is empty.
        /// </summary>
        public ConfFilialEmailOrdemCarregamento GetFirst()
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetFirst(oSQL);
                return oSQL.OpenFirstOrDefault<ConfFilialEmailOrdemCarregamento>();
            }
        }

        //MÉTODOS PRIVADOS
        private void PreparaSQLGet(long IDConfFilialEmailOrdemCarregamento, ISQLQuery oSQL)
        {
            // GetStringPersistableAttributes is called without an alias because these queries use
            // the bare table name.
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM CONFFILIALEMAILORDEMCARREGAMENTO 
                           WHERE IDCONFFILIALEMAILORDEMCARREGAMENTO = @IDCONFFILIALEMAILORDEMCARREGAMENTO";

            oSQL.ParamByName["IDCONFFILIALEMAILORDEMCARREGAMENTO"] = IDConfFilialEmailOrdemCarregamento;
        }

        private void PreparaSQLGetFirst(ISQLQuery oSQL)
        {
            // Ascending order with LIMIT 1 returns the row with the smallest
            // IDCONFFILIALEMAILORDEMCARREGAMENTO.
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM CONFFILIALEMAILORDEMCARREGAMENTO 
                           ORDER BY IDCONFFILIALEMAILORDEMCARREGAMENTO LIMIT 1";
        }

        /// <summary>
        /// Lists every settings row stored for the given branch, across all parent configurations.
        /// </summary>
        public List<ConfFilialEmailOrdemCarregamento> GetPorFilialLista(long iDFilail)
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM CONFFILIALEMAILORDEMCARREGAMENTO 
                               WHERE IDFILIAL = @IDFILIAL";

                oSQL.ParamByName["IDFILIAL"] = iDFilail;
                return oSQL.Open<ConfFilialEmailOrdemCarregamento>();
            }

        }
    }
}
