/*
 * Reads and writes Regra rows in table REGRA through the AbstractDAO base: generic helpers handle
 * key lookups, saving and removal, and hand-written SQL runs on an ISQLQuery built for the current
 * TransactionDB. Each SELECT takes its column list from GetStringPersistableAttributes with alias
 * R. The in-force queries judge a rule by its REGRAETAPA stages, not by dates on REGRA itself.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class RegraDAO : AbstractDAO<Regra>
    {
        public RegraDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        public async Task<Regra> Get(long IDRegra)
        {
            return await GetGenericAsync(IDRegra);
        }

        public async Task<bool> GetExists(long IDRegra)
        {
            // The probe object carries only IDRegra; every other field keeps its default.
            return await GetGenericExistsAsync(new Regra { IDRegra = IDRegra });
        }

        /// <summary>
        /// Unlike Get, this binds the id as the IDREGRA parameter of explicit SQL instead of using
        /// the generic base lookup.
        /// </summary>
        public Regra GetByIDRegra(long IDRegra)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT
                                    " + GetStringPersistableAttributes("R") + @"
                             FROM
                                 REGRA R
                             WHERE
                                 R.IDREGRA = @IDREGRA";
                oSQL.ParamByName["IDREGRA"] = IDRegra;

                return oSQL.OpenFirstOrDefault<Regra>();
            }
        }

        /// <summary>
        /// A rule is in force when ATIVO = 1 and at least one of its stages covers the current
        /// timestamp. A null DATAFIMVIGENCIA becomes CURRENT_TIMESTAMP, so a stage that started two
        /// days ago with no end matches, and one starting tomorrow does not.
        /// </summary>
        public List<Regra> GetListVigentes()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"  SELECT 
	                                " + GetStringPersistableAttributes("R") + @"
                                FROM 
	                                REGRA R
                                WHERE 
	                                EXISTS (SELECT 1 FROM REGRAETAPA RE 
			                                WHERE RE.IDREGRA = R.IDREGRA
			                                AND CURRENT_TIMESTAMP BETWEEN RE.DATAINICIOVIGENCIA AND COALESCE(RE.DATAFIMVIGENCIA, CURRENT_TIMESTAMP))
                                    AND R.ATIVO = 1";
                return oSQL.Open<Regra>();
            }
        }

        /// <summary>
        /// R.ATIVO = 1 sits inside the EXISTS subquery here, but it tests only the outer row, so it
        /// selects the same rules as GetListVigentes.
        /// </summary>
        public List<Regra> GetListVigentesEAtivas()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"  SELECT 
	                                " + GetStringPersistableAttributes("R") + @"
                                FROM 
	                                REGRA R
                                WHERE 
	                                EXISTS (SELECT 1 FROM REGRAETAPA RE 
			                                WHERE RE.IDREGRA = R.IDREGRA
                                            AND R.ATIVO = 1
			                                AND CURRENT_TIMESTAMP BETWEEN RE.DATAINICIOVIGENCIA 
                                            AND COALESCE(RE.DATAFIMVIGENCIA, CURRENT_TIMESTAMP))";
                return oSQL.Open<Regra>();
            }
        }

        /// <summary>
        /// Adds RE.TIPODEFAIXA to the same filter, so only rules with a current stage of the
        /// Obrigatorio type qualify; the enum is written into the SQL text as its integer value.
        /// </summary>
        public List<Regra> GetListVigentesObrigatorioEAtivas()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = string.Format(@"  SELECT 
	                                {0}
                                FROM 
	                                REGRA R
                                WHERE 
	                                EXISTS (SELECT 1 FROM REGRAETAPA RE 
			                                WHERE RE.IDREGRA = R.IDREGRA
                                            AND R.ATIVO = 1 AND RE.TIPODEFAIXA = {1}
			                                AND CURRENT_TIMESTAMP BETWEEN RE.DATAINICIOVIGENCIA 
                                            AND COALESCE(RE.DATAFIMVIGENCIA, CURRENT_TIMESTAMP))", GetStringPersistableAttributes("R"), Convert.ToInt32(RegraEtapaFaixaTipoDeFaixa.Obrigatorio));
                return oSQL.Open<Regra>();
            }
        }

        public void Salvar(Regra Regra)
        {
            // Creation stamps come from Contexto.Instance and are set only when the rule is not
            // yet stored, so re-saving keeps the original DataHoraCadastro and IDUsuarioCadastro.
            if (!GetGenericExists(Regra))
            {
                Regra.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                Regra.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
            }

            this.SaveChanges(Regra);
        }

        public void Excluir(long IDRegra)
        {
            Remove(IDRegra);
        }


        /// <summary>
        /// Active rules ordered by IDREGRA. A null or empty ILikeDescricao adds no filter, and a
        /// null or 0 Limit adds no LIMIT.
        /// </summary>
        public List<Regra> GetRegraAtivas(string ILikeDescricao = null, int? Limit = null)
        {
            string limite = "";
            string descricao = null;
            // The search text moves into descricao, and ILikeDescricao then holds the SQL fragment
            // interpolated below. Example: "abc" becomes the parameter "%ABC%". With no filter,
            // the variable interpolates as nothing.
            if (ILikeDescricao != null && ILikeDescricao != "")
            {
                descricao = "%" + ILikeDescricao.ToUpper() + "%";
                if(Contexto.Instance.ContextoWeb())
                    ILikeDescricao = " AND R.DESCRICAO LIKE UPPER(@DESCRICAO)";
                else
                    ILikeDescricao = " AND R.DESCRICAO LIKE UPPER(@DESCRICAO)";
            }
            if (Limit != null && Limit != 0)
                limite = " LIMIT " + Limit.ToString();
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @" SELECT " + GetStringPersistableAttributes("R") + $@"
                                 FROM REGRA R
                                 WHERE R.ATIVO = 1
                                       {ILikeDescricao}
                                 ORDER BY R.IDREGRA ";

                // LIMIT follows ORDER BY, so a Limit of 10 keeps the 10 lowest IDREGRA values.
                oSQL.SQL += limite;

                if (descricao != null)
                    oSQL.ParamByName["DESCRICAO"] = descricao;

                return oSQL.Open<Regra>();
            }
        }
    }

}
