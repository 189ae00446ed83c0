/*
 * Reads sales funnels and their stages from OPORTUNIDADE_FUNIL and OPORTUNIDADE_FUNIL_ETAPA.
 * Single-funnel lookup uses the inherited generic access. List queries are built as SQL text on an
 * ISQLQuery created from the current TransactionDB, given parameters, and mapped to entities by
 * Open. Each query object lives only inside its using block, so calls share nothing but the
 * transaction given to the constructor.
 */
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using System.Collections.Generic;
using System.Linq;
using CRM.Entidades.entidades;
using CRM.DAO.contexto;

namespace CRM.DAO.dao
{
    public class OportunidadeFunilDAO : AbstractDAO<OportunidadeFunil>
    {
        /// <summary>
        /// Both arguments default to null and are handed unchanged to AbstractDAO, which supplies
        /// the TransactionDB used by every query below.
        /// </summary>
        public OportunidadeFunilDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public OportunidadeFunil Get(long ID)
        {
            return GetGeneric(ID);
        }

        public OportunidadeFunilEtapa GetEtapaPorID(long IDFunilEtapa)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                // The stage id is formatted into the SQL text. The funnel key is aliased without
                // its underscore, as IDOPORTUNIDADEFUNIL.
                oSQL.SQL = string.Format(@"SELECT IDOPORTUNIDADE_FUNIL_ETAPA, NOME, IDOPORTUNIDADE_FUNIL AS IDOPORTUNIDADEFUNIL
                                FROM OPORTUNIDADE_FUNIL_ETAPA
                               WHERE IDOPORTUNIDADE_FUNIL_ETAPA = {0} ", IDFunilEtapa);

                return oSQL.OpenFirstOrDefault<OportunidadeFunilEtapa>();
            }
        }

        public List<OportunidadeFunil> GetOportunidadeFunil(string descricao)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT IDOPORTUNIDADE_FUNIL, NOME
                                FROM OPORTUNIDADE_FUNIL
                               WHERE ATIVO = 1 ";

                // A null or empty descricao skips the name filter and returns every active funnel.
                // Otherwise both the column and the search text are upper-cased, so the match
                // ignores case: "vend" becomes "%VEND%" and matches "Vendas Diretas".
                if (!string.IsNullOrEmpty(descricao))
                {
                    oSQL.SQL += " AND UPPER(OPORTUNIDADE_FUNIL.NOME) LIKE @DESCRICAO";
                    oSQL.ParamByName["DESCRICAO"] = "%" + descricao.ToUpper() + "%";
                }

                // ORDER BY is appended last so it comes after any optional condition.
                oSQL.SQL += " ORDER BY OPORTUNIDADE_FUNIL.NOME";

                return oSQL.Open<OportunidadeFunil>();
            }
        }

        /// <summary>
        /// Lists the stages of one funnel, leaving out those whose ids are in listIdJaInseridos;
        /// descricao narrows by name as in GetOportunidadeFunil.
        /// </summary>
        public List<OportunidadeFunilEtapa> GetOportunidadeFunilEtapa(string descricao, long idFunil, long[] listIdJaInseridos)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT OPORTUNIDADE_FUNIL_ETAPA.IDOPORTUNIDADE_FUNIL_ETAPA, OPORTUNIDADE_FUNIL_ETAPA.NOME, 
                                OPORTUNIDADE_FUNIL_ETAPA.ORDEM
                                FROM OPORTUNIDADE_FUNIL_ETAPA
                               WHERE IDOPORTUNIDADE_FUNIL = @IDOPORTUNIDADE_FUNIL ";

                if (!string.IsNullOrEmpty(descricao))
                {
                    oSQL.SQL += " AND UPPER(OPORTUNIDADE_FUNIL_ETAPA.NOME) LIKE @DESCRICAO";
                }

                // An empty array adds no clause. Otherwise the ids are joined into the NOT IN
                // list, so {3, 7} gives NOT IN (3,7). The array must not be null, since Any()
                // would throw.
                if (listIdJaInseridos.Any())
                {
                    oSQL.SQL += " AND OPORTUNIDADE_FUNIL_ETAPA.IDOPORTUNIDADE_FUNIL_ETAPA NOT IN (" + string.Join(",", listIdJaInseridos) + ")";
                }

                oSQL.SQL += " ORDER BY OPORTUNIDADE_FUNIL_ETAPA.NOME";

                // Parameters are assigned once the SQL text is complete, and DESCRICAO only when
                // its clause was added.
                oSQL.ParamByName["IDOPORTUNIDADE_FUNIL"] = idFunil;

                if (!string.IsNullOrEmpty(descricao))
                {
                    oSQL.ParamByName["DESCRICAO"] = "%" + descricao.ToUpper() + "%";
                }

                return oSQL.Open<OportunidadeFunilEtapa>();
            }
        }


        public List<OportunidadeFunil> GetFunis()
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                // Lists every funnel, active or not. The LEFT JOIN keeps funnels that have no
                // stages, and grouping on the first two columns returns each funnel once however
                // many stages it has.
                oSQL.SQL = @"SELECT A.IDOPORTUNIDADE_FUNIL, 
                                    A.NOME,
                                    A.ATIVO
                               FROM OPORTUNIDADE_FUNIL A
                          LEFT JOIN OPORTUNIDADE_FUNIL_ETAPA B USING(IDOPORTUNIDADE_FUNIL)
                              GROUP BY 1, 2 
                              ORDER BY A.NOME ";

                return oSQL.Open<OportunidadeFunil>();
            }
        }

    }
}
