/*
 * Reads and saves MargemLucroPerfilAcesso rows, the margin settings for each PERFILACESSOWEB
 * profile. Both reads use a hand-written SELECT that inner-joins PERFILACESSOWEB to bring in its
 * AMBIENTE and DESCRICAO. Single-profile lookups, sync and async, share one static helper so their
 * SQL cannot drift apart. Saving first assigns a new ID when the entity still carries -1, then
 * goes through the base SaveChanges.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class MargemLucroPerfilAcessoDAO : AbstractDAO<MargemLucroPerfilAcesso>
    {
        public MargemLucroPerfilAcessoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Because of the inner join, margin rows whose profile is missing from PERFILACESSOWEB are
        /// left out. The query has no WHERE or ORDER BY clause.
        /// </summary>
        public List<MargemLucroPerfilAcesso> GetList()
        {

            List<MargemLucroPerfilAcesso> _ListaMargemLucroPerfilAcesso = null;
            string SQL = string.Empty;

            SQL = @"SELECT 
	                            ML.IDMARGEMLUCROPERFILACESSO,
                                ML.IDPERFILACESSOWEB,
                                ML.MARGEMPORITEM,
                                ML.MARGEMGERAL,
                                ML.MARGEMPORCLASSEDEPRODUTOS,
                                ML.IDUSUARIOCADASTRO,
                                ML.DATAHORACADASTRO,
                                PW.AMBIENTE,
                                PW.DESCRICAO
                            FROM 
	                            MARGEMLUCROPERFILACESSO ML
                            INNER JOIN PERFILACESSOWEB PW ON PW.IDPERFILACESSOWEB = ML.IDPERFILACESSOWEB";

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = SQL;
                _ListaMargemLucroPerfilAcesso = oSQL.Open<MargemLucroPerfilAcesso>();
            }

            // A null result from Open is passed through as null. Any list, even an empty one, is
            // returned unchanged.
            if (_ListaMargemLucroPerfilAcesso == null)
                return null;

            return _ListaMargemLucroPerfilAcesso;
        }

        /// <summary>
        /// The given ID goes straight to the base Remove, which works by the entity's own key.
        /// </summary>
        public void RemoverPerfil (long IDPerfilAcesso)
        {
            Remove(IDPerfilAcesso);
        }

        /// <summary>
        /// An ID of -1 marks a record not yet stored. Before SaveChanges it is replaced by
        /// Controller.GetNextID for MARGEMLUCROPERFILACESSO. Any other ID is saved as given.
        /// </summary>
        public void Salvar (MargemLucroPerfilAcesso _MargemLucroPerfilAcesso)
        {
            if (_MargemLucroPerfilAcesso.IDMargemLucroPerfilAcesso.Equals(-1))
                _MargemLucroPerfilAcesso.IDMargemLucroPerfilAcesso = Controller.GetNextID("MARGEMLUCROPERFILACESSO", "");

            SaveChanges(_MargemLucroPerfilAcesso);
        }

        public MargemLucroPerfilAcesso GetByIDPerfilAcessoWeb(long IDPerfilAcessoWeb)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetByIDPerfilAcessoWeb(IDPerfilAcessoWeb, oSQL);
                return oSQL.OpenFirstOrDefault<MargemLucroPerfilAcesso>();
            }
        }

        public async Task<MargemLucroPerfilAcesso> GetByIDPerfilAcessoWebAsync(long IDPerfilAcessoWeb)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetByIDPerfilAcessoWeb(IDPerfilAcessoWeb, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<MargemLucroPerfilAcesso>();
            }
        }

        /// <summary>
        /// Static because it only touches the query passed in. If a profile has more than one
        /// margin row, callers keep just the first one returned.
        /// </summary>
        private static void PreparaSQLGetByIDPerfilAcessoWeb(long IDPerfilAcessoWeb, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT 
	                            ML.IDMARGEMLUCROPERFILACESSO,
                                ML.IDPERFILACESSOWEB,
                                ML.MARGEMPORITEM,
                                ML.MARGEMGERAL,
                                ML.MARGEMPORCLASSEDEPRODUTOS,
                                ML.IDUSUARIOCADASTRO,
                                ML.DATAHORACADASTRO,
                                PW.AMBIENTE,
                                PW.DESCRICAO
                            FROM 
	                            MARGEMLUCROPERFILACESSO ML
                            INNER JOIN PERFILACESSOWEB PW ON PW.IDPERFILACESSOWEB = ML.IDPERFILACESSOWEB
                            WHERE ML.IDPERFILACESSOWEB = @IDPERFILACESSOWEB";
            oSQL.ParamByName["IDPERFILACESSOWEB"] = IDPerfilAcessoWeb;
        }
    }
}
