/*
 * Reads and saves image rows of CONFIGURADORRTRPECUARIAIMAGEM; each row is tied to a parent
 * configuration by IDCONFIGURADORRTRPECUARIA and told apart by TIPO. The lookups by the image's
 * own ID and by parent plus type return one object or null. The list method returns every image of
 * a parent. Each method builds its SQL inline on a fresh ISQLQuery inside a using block, and
 * Salvar hands the object to the base SaveChanges.
 */
using System;
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfiguradorSOLMERAPecuariaImagemDAO : AbstractDAO<ConfiguradorSOLMERAPecuariaImagem>
    {
        public ConfiguradorSOLMERAPecuariaImagemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        public void Salvar(ConfiguradorSOLMERAPecuariaImagem ConfiguradorSOLMERAPecuariaImagem)
        {
            SaveChanges(ConfiguradorSOLMERAPecuariaImagem);
        }

        /// <summary>
        /// Returns null if no row has the ID; LIMIT 1 caps the result at one row.
        /// </summary>
        public ConfiguradorSOLMERAPecuariaImagem Get(long IDConfiguradorSOLMERAPecuariaImagem)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = String.Format(@"SELECT {0}
                               FROM CONFIGURADORRTRPECUARIAIMAGEM C
                              WHERE IDCONFIGURADORRTRPECUARIAIMAGEM = @IDCONFIGURADORRTRPECUARIAIMAGEM LIMIT 1", GetStringPersistableAttributes("C"));
                oSQL.ParamByName["IDCONFIGURADORRTRPECUARIAIMAGEM"] = IDConfiguradorSOLMERAPecuariaImagem;
                return oSQL.OpenFirstOrDefault<ConfiguradorSOLMERAPecuariaImagem>();
            }
        }

        /// <summary>
        /// If a parent has several images with the same Tipo, there is no ORDER BY, so the database
        /// decides which of them LIMIT 1 returns.
        /// </summary>
        public ConfiguradorSOLMERAPecuariaImagem GetByTipo(long IDConfiguradorSOLMERAPecuaria, int Tipo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = String.Format(@"SELECT {0}
                               FROM CONFIGURADORRTRPECUARIAIMAGEM C
                              WHERE 
                                IDCONFIGURADORRTRPECUARIA = @CONFIGURADORRTRPECUARIA
                                AND TIPO = @TIPO 
                            LIMIT 1", GetStringPersistableAttributes("C"));
                // The parameter is named CONFIGURADORRTRPECUARIA, not after the column; it only
                // has to match @CONFIGURADORRTRPECUARIA in the SQL text.
                oSQL.ParamByName["CONFIGURADORRTRPECUARIA"] = IDConfiguradorSOLMERAPecuaria;
                oSQL.ParamByName["TIPO"] = Tipo;
                return oSQL.OpenFirstOrDefault<ConfiguradorSOLMERAPecuariaImagem>();
            }
        }


        /// <summary>
        /// Uses Open rather than OpenFirstOrDefault so that every matching row is returned, in no
        /// set order.
        /// </summary>
        public List<ConfiguradorSOLMERAPecuariaImagem> GetListByIDConfiguradorSOLMERAPecuaria(long IDConfiguradorSOLMERAPecuaria)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = String.Format(@"SELECT {0}
                               FROM CONFIGURADORRTRPECUARIAIMAGEM C
                              WHERE IDCONFIGURADORRTRPECUARIA = @IDCONFIGURADORRTRPECUARIA ", GetStringPersistableAttributes("C"));
                oSQL.ParamByName["IDCONFIGURADORRTRPECUARIA"] = IDConfiguradorSOLMERAPecuaria;
                return oSQL.Open<ConfiguradorSOLMERAPecuariaImagem>();
            }
        }
    }
}
