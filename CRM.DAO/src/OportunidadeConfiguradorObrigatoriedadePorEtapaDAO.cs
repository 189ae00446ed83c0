/*
 * Saves, reads and deletes the per-stage requirement configurations of opportunity funnels, and
 * counts a partner's property links for those rules. Most reads join each configuration row (alias
 * OP) to its funnel stage and funnel to add their names, and build the OP column list with
 * GetStringPersistableAttributes. Writes go through the base SaveChanges or a direct DELETE.
 * VerificaVigencia reports whether another active configuration already covers the same stage.
 * Each method opens its own ISQLQuery on TransactionDB, so calls share no state.
 */
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class OportunidadeConfiguradorObrigatoriedadePorEtapaDAO : AbstractDAO<OportunidadeConfiguradorObrigatoriedadePorEtapa>
    {
        public OportunidadeConfiguradorObrigatoriedadePorEtapaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
        /// <summary>
        /// Persists through AbstractDAO.SaveChanges and runs no stage check, so call
        /// VerificaVigencia first when a second active configuration for a stage must be avoided.
        /// </summary>
        public void Salvar(OportunidadeConfiguradorObrigatoriedadePorEtapa OportunidadeConfiguradorObrigatoriedadePorEtapa)
        {
            SaveChanges(OportunidadeConfiguradorObrigatoriedadePorEtapa);
        }

        /// <summary>
        /// Loads one configuration by key, with funnel and stage names and the funnel ID (IDFUNIL),
        /// which the list queries do not select; the single row comes from OpenFirstOrDefault.
        /// </summary>
        public OportunidadeConfiguradorObrigatoriedadePorEtapa GetPorID(long IDOportunidadeConfiguradorObrigatoriedadePorEtapa)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Because both joins are inner, a configuration whose stage or funnel row is
                // missing is not returned.
                SQL.SQL = @"SELECT 
	                            " + GetStringPersistableAttributes("OP") + @",
	                            OF.NOME AS DESCRICAOFUNIL,
	                            OFE.NOME AS DESCRICAOETAPA,
	                            OF.IDOPORTUNIDADE_FUNIL AS IDFUNIL
	                            
                            FROM 
	                            OPORTUNIDADECONFIGOBRIGATORIEDADEETAPA OP 
	                            INNER JOIN OPORTUNIDADE_FUNIL_ETAPA OFE ON OFE.IDOPORTUNIDADE_FUNIL_ETAPA = OP.IDOPORTUNIDADEFUNILETAPA
	                            INNER JOIN OPORTUNIDADE_FUNIL OF ON OF.IDOPORTUNIDADE_FUNIL = OFE.IDOPORTUNIDADE_FUNIL
                            WHERE OP.IDOPORTUNIDADECONFIGOBRIGATORIEDADEETAPA = @IDOPORTUNIDADECONFIGOBRIGATORIEDADEETAPA";

                SQL.ParamByName["IDOPORTUNIDADECONFIGOBRIGATORIEDADEETAPA"] = IDOportunidadeConfiguradorObrigatoriedadePorEtapa;
                return SQL.OpenFirstOrDefault<OportunidadeConfiguradorObrigatoriedadePorEtapa>();

            }
        }
        /// <summary>
        /// Lists configurations with funnel and stage names: all of them when IDEtapa is null,
        /// otherwise only those of that stage.
        /// </summary>
        public List<OportunidadeConfiguradorObrigatoriedadePorEtapa> GetListaOportunidadeConfiguradorObrigatoriedadePorEtapa(long? IDEtapa = null)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"SELECT 
	                            " + GetStringPersistableAttributes("OP") + @",
	                            OF.NOME AS DESCRICAOFUNIL,
	                            OFE.NOME AS DESCRICAOETAPA
	                            
                            FROM 
	                            OPORTUNIDADECONFIGOBRIGATORIEDADEETAPA OP 
	                            INNER JOIN OPORTUNIDADE_FUNIL_ETAPA OFE ON OFE.IDOPORTUNIDADE_FUNIL_ETAPA = OP.IDOPORTUNIDADEFUNILETAPA
	                            INNER JOIN OPORTUNIDADE_FUNIL OF ON OF.IDOPORTUNIDADE_FUNIL = OFE.IDOPORTUNIDADE_FUNIL  ";
                // The stage ID is a long and is appended as a numeric literal; for example IDEtapa
                // 5 adds WHERE OP.IDOPORTUNIDADEFUNILETAPA = 5.
                if (IDEtapa != null)
                    SQL.SQL += " WHERE OP.IDOPORTUNIDADEFUNILETAPA = " + IDEtapa.Value.ToString();


                return SQL.Open<OportunidadeConfiguradorObrigatoriedadePorEtapa>();
            }
        }
        /// <summary>
        /// Async form of GetListaOportunidadeConfiguradorObrigatoriedadePorEtapa with the same SQL
        /// and filter, so a change to one query needs the same change in the other.
        /// </summary>
        public async Task<List<OportunidadeConfiguradorObrigatoriedadePorEtapa>> GetListaOportunidadeConfiguradorObrigatoriedadePorEtapaAsync(long? IDEtapa = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT 
	                            " + GetStringPersistableAttributes("OP") + @",
	                            OF.NOME AS DESCRICAOFUNIL,
	                            OFE.NOME AS DESCRICAOETAPA
	                            
                            FROM 
	                            OPORTUNIDADECONFIGOBRIGATORIEDADEETAPA OP 
	                            INNER JOIN OPORTUNIDADE_FUNIL_ETAPA OFE ON OFE.IDOPORTUNIDADE_FUNIL_ETAPA = OP.IDOPORTUNIDADEFUNILETAPA
	                            INNER JOIN OPORTUNIDADE_FUNIL OF ON OF.IDOPORTUNIDADE_FUNIL = OFE.IDOPORTUNIDADE_FUNIL  ";
                if (IDEtapa != null)
                    oSQL.SQL += " WHERE OP.IDOPORTUNIDADEFUNILETAPA = " + IDEtapa.Value.ToString();

                return await oSQL.OpenAsync<OportunidadeConfiguradorObrigatoriedadePorEtapa>(false);
            }
        }
        /// <summary>
        /// Returns true when another configuration with ATIVO = 1 exists on the same funnel stage.
        /// The row's own ID is excluded, so re-saving an existing configuration does not match
        /// itself. Example: saving ID 7 for stage 3 gives true only if another active row, say ID
        /// 9, is also on stage 3.
        /// </summary>
        public bool VerificaVigencia(OportunidadeConfiguradorObrigatoriedadePorEtapa ObrigatoriedadePorEtapa)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = string.Format(@"SELECT 
	                            {0}
                            FROM 
	                            OPORTUNIDADECONFIGOBRIGATORIEDADEETAPA OP  
                            WHERE
                                OP.IDOPORTUNIDADECONFIGOBRIGATORIEDADEETAPA != {1} AND 
                                OP.IDOPORTUNIDADEFUNILETAPA = {2}AND ATIVO = 1 ", GetStringPersistableAttributes("OP"),
                        ObrigatoriedadePorEtapa.IDOportunidadeConfigObrigatoriedadeEtapa,
                        ObrigatoriedadePorEtapa.IDOportunidadeFuniletapa);

                return SQL.Open<OportunidadeConfiguradorObrigatoriedadePorEtapa>().Count > 0;

            }
        }
        /// <summary>
        /// Deletes one configuration by key through a parameterized DELETE; nothing is returned,
        /// and an unknown ID deletes no rows.
        /// </summary>
        public void Excluir(long IDOportunidadeConfiguradorObrigatoriedadePorEtapa)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"DELETE FROM OPORTUNIDADECONFIGOBRIGATORIEDADEETAPA WHERE IDOPORTUNIDADECONFIGOBRIGATORIEDADEETAPA = @IDOPORTUNIDADECONFIGOBRIGATORIEDADEETAPA";
                SQL.ParamByName["IDOPORTUNIDADECONFIGOBRIGATORIEDADEETAPA"] = IDOportunidadeConfiguradorObrigatoriedadePorEtapa;
                SQL.ExecSQL();
            }
        }

        /// <summary>
        /// Returns every configuration on the stages of one funnel, ordered by the stage's ORDEM so
        /// they follow the funnel's sequence.
        /// </summary>
        public List<OportunidadeConfiguradorObrigatoriedadePorEtapa> GetConfiguradoresByIDFunil(long IDFunil)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT 
	                            " + GetStringPersistableAttributes("OP") + @",
	                            OF.NOME AS DESCRICAOFUNIL,
	                            OFE.NOME AS DESCRICAOETAPA
                            FROM 
	                            OPORTUNIDADECONFIGOBRIGATORIEDADEETAPA OP 
	                            INNER JOIN OPORTUNIDADE_FUNIL_ETAPA OFE ON OFE.IDOPORTUNIDADE_FUNIL_ETAPA = OP.IDOPORTUNIDADEFUNILETAPA
	                            INNER JOIN OPORTUNIDADE_FUNIL OF ON OF.IDOPORTUNIDADE_FUNIL = OFE.IDOPORTUNIDADE_FUNIL 
	                       where OF.IDOPORTUNIDADE_FUNIL = @IDFUNIL
                           ORDER BY OFE.ORDEM";

                oSQL.ParamByName["IDFUNIL"] = IDFunil;

                return oSQL.Open<OportunidadeConfiguradorObrigatoriedadePorEtapa>();
            }
        }
        /// <summary>
        /// How many properties are linked to the partner's sites (only to the given site when one
        /// is given): the registration a stage's requirement rule checks.
        /// </summary>
        public async Task<long> GetQuantidadePropriedadesDoParceiroAsync(long IDParceiro, long? IDLocal)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // COUNT over the partner's LOCAL rows joined to VINCULOIMOBILIARIO yields one row;
                // FirstOrDefault gives 0 if no row comes back.
                oSQL.SQL = @"SELECT COUNT(VI.IDVINCULOIMOBILIARIO)
                               FROM LOCAL L
                              INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDLOCAL = L.IDLOCAL
                              WHERE L.IDPARCEIRO = @IDPARCEIRO";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                // The site filter and its parameter are added only when IDLocal has a value.
                // Example: a partner whose site A has 2 links and site B has 1 gets 3 with IDLocal
                // null and 2 with A's ID.
                if (IDLocal.HasValue)
                {
                    oSQL.SQL += " AND L.IDLOCAL = @IDLOCAL";
                    oSQL.ParamByName["IDLOCAL"] = IDLocal.Value;
                }
                return (await oSQL.OpenAsync<long>()).FirstOrDefault();
            }
        }
    }
}
