/*
 * Reads CONFIGURADORMARKETING rows in several ways: by business group plus year or active flag, by
 * a list of years, by group ordered by year, by ID, by year alone, or the active one.
 * GetByIDGrupoEmpresarialAno first lets PreparaSQLGet write the base SELECT with a single @ID
 * condition, then appends more conditions to that text. The other methods build their SQL inline.
 * Some take the business group from Contexto.Instance, some take it as an argument, and some do
 * not filter by group at all.
 */
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using System.Collections.Generic;
using System;

namespace CRM.DAO.dao
{
    public class ConfiguradorMarketingDAO : AbstractDAO<ConfiguradorMarketing>
    {
        public ConfiguradorMarketingDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Obtem a Configuração de Marketing pelo ID do Grupo Empresarial
        /// </summary>
        /// <param name="IDGrupoEmpresarial"></param>
        /// <returns></returns>
        public ConfiguradorMarketing GetByIDGrupoEmpresarialAno(long IDGrupoEmpresarial, int? Ano)
        {
            // Must run after PreparaSQLGet, because the lines below append "AND ..." to the WHERE
            // clause that it wrote.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDGrupoEmpresarial, oSQL, campoWhere: "C.IDGRUPOEMPRESARIAL");

                // A given year picks that year's row whether or not it is active. Without a year,
                // the active row is chosen: with Ano null the SQL ends "WHERE C.IDGRUPOEMPRESARIAL
                // = @ID AND C.ATIVO = 1".
                if (Ano.HasValue)
                {
                    oSQL.SQL += " AND C.ANO = @ANO";
                    oSQL.ParamByName["ANO"] = Ano;
                }
                else
                {
                    oSQL.SQL += "  AND C.ATIVO = 1";
                }

                return oSQL.OpenFirstOrDefault<ConfiguradorMarketing>();
            }
        }


        /// <summary>
        /// Obtem as Configurações de Marketing ativas pela lista de Anos
        /// </summary>
        /// <param name="ListAno"></param>
        /// <returns></returns>
        public List<ConfiguradorMarketing> GetListByListAno(List<int> ListAno)
        {
            // Only active rows are returned, scoped to the group in Contexto.Instance rather than
            // to an argument.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The years are joined with commas directly into the IN list, and only the group
                // is bound as a parameter. A list of two years produces IN(first,second), and an
                // empty list leaves the parentheses empty.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") + @"
                               FROM CONFIGURADORMARKETING C
                               WHERE C.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                AND C.ANO IN(" + String.Join(",", ListAno) + @")
                                AND C.ATIVO = 1";

                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                return oSQL.Open<ConfiguradorMarketing>();
            }
        }

        private void PreparaSQLGet(long ID, ISQLQuery oSQL, string campoWhere = "C.IDCONFIGURADORMARKETING")
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") + @"
                               FROM CONFIGURADORMARKETING C
                              WHERE " + campoWhere + " = @ID";

            oSQL.ParamByName["ID"] = ID;
        }

        /// <summary>
        /// The group ID is placed into the SQL text with string.Format. ORDER BY ANO DESC returns
        /// the latest year first.
        /// </summary>
        public List<ConfiguradorMarketing> GetListConfiguradorMarketingByIDGrupoEmpresarial(long iDGrupoEmpresarial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = string.Format(@"SELECT {0}
                                    FROM CONFIGURADORMARKETING CPOM 
                                    WHERE CPOM.IDGRUPOEMPRESARIAL = {1} ORDER BY CPOM.ANO DESC", GetStringPersistableAttributes("CPOM"), iDGrupoEmpresarial);
                return oSQL.Open<ConfiguradorMarketing>();
            }
        }

        public ConfiguradorMarketing GetConfiguracaoByID(long iDConfiguradorMarketing)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // This query uses no alias and no group filter, so it matches on
                // IDCONFIGURADORMARKETING alone.
                oSQL.SQL = string.Format(@"SELECT {0}
                               FROM CONFIGURADORMARKETING
                              WHERE IDCONFIGURADORMARKETING = {1} ", GetStringPersistableAttributes(), iDConfiguradorMarketing);

                return oSQL.OpenFirstOrDefault<ConfiguradorMarketing>();
            }
        }

        public ConfiguradorMarketing GetConfiguradorMarketingByAno(int ano)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // Matches on ANO alone, with no group or ATIVO filter. If several rows share the
                // year, OpenFirstOrDefault takes the first one the database returns.
                oSQL.SQL = string.Format(@"SELECT {0}
                               FROM CONFIGURADORMARKETING
                              WHERE ANO = {1}", GetStringPersistableAttributes(), ano);

                return oSQL.OpenFirstOrDefault<ConfiguradorMarketing>();
            }
        }

        public ConfiguradorMarketing GetConfiguradorMarketingAtivo()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // Has no group filter either. If more than one row has ATIVO = 1, the database
                // decides which of them OpenFirstOrDefault receives.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                               FROM CONFIGURADORMARKETING
                              WHERE ATIVO = 1";

                return oSQL.OpenFirstOrDefault<ConfiguradorMarketing>();
            }
        }
    }
}
