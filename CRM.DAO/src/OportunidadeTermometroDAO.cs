/*
 * Reads and saves opportunity thermometer entries and reads the closing-probability rows they
 * point to. Queries that need the range INICIO and TERMINO join each OPORTUNIDADETERMOMETRO row to
 * its OPORTUNIDADEPROBABILIDADEDEFECHAMENTO row; the list queries return CODIGO and the
 * probability ID instead. Get, GetAsync, Salvar and Excluir go through the AbstractDAO base, and
 * Salvar stamps Dataalteracao before saving.
 */
using System;
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class OportunidadeTermometroDAO : AbstractDAO<OportunidadeTermometro>
    {
        public OportunidadeTermometroDAO(ITransactionDB TransactionDB = null,
                                         DralaTraController Controller = null
            ) : base(TransactionDB, Controller) { }

        public async Task<OportunidadeTermometro> GetAsync(long ID)
        {
            return await GetGenericAsync(ID);
        }

        public async Task<List<OportunidadeTermometro>> GetTodosAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // USING (IDOPORTUNIDADEPROBABILIDADEDEFECHAMENTO) needs that column to have the
                // same name in both tables. Because it is an inner join, a thermometer with no
                // matching probability row is left out.
                oSQL.SQL = @"SELECT T.IDOPORTUNIDADETERMOMETRO, T.DESCRICAO, PF.INICIO, PF.TERMINO
                               FROM OPORTUNIDADETERMOMETRO T 
                                INNER JOIN OPORTUNIDADEPROBABILIDADEDEFECHAMENTO PF USING (IDOPORTUNIDADEPROBABILIDADEDEFECHAMENTO)                                
                                ORDER BY T.IDOPORTUNIDADETERMOMETRO";

                return await oSQL.OpenAsync<OportunidadeTermometro>(false);
            }
        }

        /// <summary>
        /// Same query as GetTodosAsync narrowed to one ID, so a thermometer whose probability row
        /// is missing comes back as the default value.
        /// </summary>
        public async Task<OportunidadeTermometro> GetPorIDAsync(long IDTermometro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT T.IDOPORTUNIDADETERMOMETRO, T.DESCRICAO, PF.INICIO, PF.TERMINO
                               FROM OPORTUNIDADETERMOMETRO T 
                                INNER JOIN OPORTUNIDADEPROBABILIDADEDEFECHAMENTO PF USING (IDOPORTUNIDADEPROBABILIDADEDEFECHAMENTO) 
                                WHERE T.IDOPORTUNIDADETERMOMETRO = {IDTermometro}
                                ORDER BY T.IDOPORTUNIDADETERMOMETRO";
                return await oSQL.OpenFirstOrDefaultAsync<OportunidadeTermometro>(false);
            }
        }

        public OportunidadeTermometro Get(long ID)
        {
            return GetGeneric(ID);
        }


        /// <summary>
        /// PrepareSQLGetListaTermometro sets the SQL before Open runs it; the result carries CODIGO
        /// and the probability ID but no INICIO or TERMINO.
        /// </summary>
        public List<OportunidadeTermometro> GetListaTermometro()
        {
            using (ISQLQuery ctx = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLGetListaTermometro(ctx);
                return ctx.Open<OportunidadeTermometro>();
            }
        }

        /// <summary>
        /// Returns every thermometer except the one with ID; for example, ID 2 among 1, 2 and 3
        /// gives 1 and 3, and an ID that matches none returns them all.
        /// </summary>
        public List<OportunidadeTermometro> GetListaTermometroSemAtual(long ID)
        {
            using (ISQLQuery ctx = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                ctx.SQL = $@"SELECT
                                T.IDOPORTUNIDADETERMOMETRO,
                                T.CODIGO,
                                T.DESCRICAO,
                                T.IDOPORTUNIDADEPROBABILIDADEDEFECHAMENTO
                                FROM OPORTUNIDADETERMOMETRO T
                                WHERE IDOPORTUNIDADETERMOMETRO <> {ID}";



                return ctx.Open<OportunidadeTermometro>();
            }
        }

        public List<Oportunidadeprobabilidadedefechamento> GetProbabilidadeFechamento(string descricao)
        {
            using (ISQLQuery ctx = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                ctx.SQL = $@"SELECT IDOPORTUNIDADEPROBABILIDADEDEFECHAMENTO, DESCRICAO, INICIO, TERMINO
                                FROM OPORTUNIDADEPROBABILIDADEDEFECHAMENTO
                               WHERE 1 = 1 ";
                // A null or empty descricao skips the filter and lists every row. Otherwise both
                // sides are upper-cased so the match ignores case, and each single quote is
                // doubled so the text stays one SQL literal; for example, d'a becomes LIKE
                // '%D''A%'.
                if (!string.IsNullOrEmpty(descricao))
                {
                    ctx.SQL += $" AND UPPER(OPORTUNIDADEPROBABILIDADEDEFECHAMENTO.DESCRICAO) LIKE '%{descricao.ToUpper().Replace("'", "''")}%'";
                }
                ctx.SQL += "ORDER BY OPORTUNIDADEPROBABILIDADEDEFECHAMENTO.DESCRICAO";

                return ctx.Open<Oportunidadeprobabilidadedefechamento>();
            }
        }

        public Oportunidadeprobabilidadedefechamento GetProbabilidadeFechamentoPorID(long IDProbabilidade)
        {
            using (ISQLQuery ctx = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                ctx.SQL = $@"SELECT IDOPORTUNIDADEPROBABILIDADEDEFECHAMENTO, DESCRICAO, INICIO, TERMINO
                                FROM OPORTUNIDADEPROBABILIDADEDEFECHAMENTO
                               WHERE IDOPORTUNIDADEPROBABILIDADEDEFECHAMENTO = {IDProbabilidade} ";




                return ctx.OpenFirstOrDefault<Oportunidadeprobabilidadedefechamento>();
            }
        }

        public void Salvar(OportunidadeTermometro OportunidadeTermometro)
        {
            // Dataalteracao is stamped on every save, new or existing rating.
            OportunidadeTermometro.Dataalteracao = Contexto.Instance.DataHoraAtual;
            SaveChanges(OportunidadeTermometro);
        }

        /// <summary>
        /// Only sets oSQL.SQL; the caller must still run Open on the same query object.
        /// </summary>
        private void PrepareSQLGetListaTermometro(ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT
                                T.IDOPORTUNIDADETERMOMETRO,
                                T.CODIGO,
                                T.DESCRICAO,
                                T.IDOPORTUNIDADEPROBABILIDADEDEFECHAMENTO
                                FROM OPORTUNIDADETERMOMETRO T";
        }


        /// <summary>
        /// Hands the ID to the base Remove; the OPORTUNIDADEPROBABILIDADEDEFECHAMENTO row the
        /// thermometer points to is not touched here.
        /// </summary>
        public void Excluir(long IDTermometro)
        {

            Remove(IDTermometro);
        }
    }
}
