/*
 * Loads, saves and removes campaigns, and finds the campaigns that apply to a price table and
 * payment condition on a given date. GetList and the date lookups restrict rows to
 * Contexto.Instance.IDGrupoEmpresarial, while Get reads by id alone. The four lookup variants
 * (single or list, sync or async) all build their SQL through
 * PrepareSQLGetCampanhaPorTabelaDEPrecoECondicaoDePagamento and differ only in how they open the
 * query. GetList and Get also fill TipoCampanhaDescricao, which the queries do not select, from
 * the enum description of TipoCampanha.
 */
using Drarator.Commom;
using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class CampanhaDAO : AbstractDAO<Campanha>
    {
        public CampanhaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Only campaigns of the current business group are returned. VIGENTE follows the
        /// now-between-start-and-end rule, with a null end meaning open-ended.
        /// TipoCampanhaDescricao is filled on each item after loading.
        /// </summary>
        public List<Campanha> GetList()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") + @",
                                     CURRENT_TIMESTAMP BETWEEN C.DATAHORAINICIOVIGENCIA AND COALESCE(C.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP) VIGENTE
                                FROM CAMPANHA C 
                               WHERE C.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";

                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                List<Campanha> Retorno = oSQL.Open<Campanha>();
                foreach (var item in Retorno)
                {
                    item.TipoCampanhaDescricao = item.TipoCampanha.GetEnumDescription();
                }

                return Retorno;
            }
        }

        /// <summary>
        /// Reads by id without the business-group filter that GetList applies. The null check
        /// covers an id with no row, in which case null is returned.
        /// </summary>
        public Campanha Get(long IDCampanha)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @",
                                     CURRENT_TIMESTAMP BETWEEN DATAHORAINICIOVIGENCIA AND COALESCE(DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP) VIGENTE
                                FROM CAMPANHA 
                               WHERE IDCAMPANHA = @IDCAMPANHA";

                oSQL.ParamByName["IDCAMPANHA"] = IDCampanha;

                var ret = oSQL.OpenFirstOrDefault<Campanha>();
                if (ret != null)
                    ret.TipoCampanhaDescricao = ret.TipoCampanha.GetEnumDescription();

                return ret;
            }
        }

        public void Salvar(Campanha Campanha)
        {
            this.SaveChanges(Campanha);
        }

        public void Remover(long IDCampanha)
        {
            this.Remove(IDCampanha);
        }

        /// <summary>
        /// Returns one campaign in force on Data whose link, pair, payment condition and price
        /// table are also in force then. The query has no ORDER BY, so when several match, the
        /// database decides which comes first. TipoCampanhaDescricao is not filled here.
        /// </summary>
        public Campanha GetCampanhaPorTabelaDePrecoECondicaoDePagamento(long IDTabelaDePreco, long IDCondicaoDePagamento, DateTime Data)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PrepareSQLGetCampanhaPorTabelaDEPrecoECondicaoDePagamento(IDTabelaDePreco, IDCondicaoDePagamento, Data, oSQL);

                return oSQL.OpenFirstOrDefault<Campanha>();
            }
        }

        public async Task<Campanha> GetCampanhaPorTabelaDePrecoECondicaoDePagamentoAsync(long IDTabelaDePreco, long IDCondicaoDePagamento, DateTime Data)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PrepareSQLGetCampanhaPorTabelaDEPrecoECondicaoDePagamento(IDTabelaDePreco, IDCondicaoDePagamento, Data, oSQL);

                return await oSQL.OpenFirstOrDefaultAsync<Campanha>(false);
            }
        }

        /// <summary>
        /// Same filter as the single variant but returns every match. A campaign linked to the pair
        /// through more than one in-force link row appears once per row.
        /// </summary>
        public List<Campanha> GetListCampanhaPorTabelaDePrecoECondicaoDePagamento(long IDTabelaDePreco, long IDCondicaoDePagamento, DateTime Data)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PrepareSQLGetCampanhaPorTabelaDEPrecoECondicaoDePagamento(IDTabelaDePreco, IDCondicaoDePagamento, Data, oSQL);

                return oSQL.Open<Campanha>();
            }
        }

        public async Task<List<Campanha>> GetListCampanhaPorTabelaDePrecoECondicaoDePagamentoAsync(long IDTabelaDePreco, long IDCondicaoDePagamento, DateTime Data)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PrepareSQLGetCampanhaPorTabelaDEPrecoECondicaoDePagamento(IDTabelaDePreco, IDCondicaoDePagamento, Data, oSQL);

                return await oSQL.OpenAsync<Campanha>(false);
            }
        }


        /// <summary>
        /// The ids are nullable so that a null skips its filter, though each shown caller passes a
        /// value. All five tables must be in force on Data: each row's start must be at or before
        /// the reference date, and its end, with a null end replaced by the reference date itself,
        /// must be at or after it. The payment condition and price table must also belong to the
        /// campaign's business group.
        /// </summary>
        private void PrepareSQLGetCampanhaPorTabelaDEPrecoECondicaoDePagamento(long? IDTabelaDePreco, long? IDCondicaoDePagamento, DateTime Data, interfaces.ISQLQuery oSQL)
        {

            // Data is sent as text in this fixed layout with the invariant culture, so DATETIME
            // receives the same format under any thread culture. For example, a quarter past two
            // in the afternoon is written 14:15:00, never with an AM/PM marker.
            string SPDTFMT = "yyyy-MM-dd HH:mm:ss";
            // Every occurrence of this text in the SQL reads the single DATAREFERENCIA parameter,
            // so the date is bound only once.
            string SDATETIME = "DATETIME(@DATAREFERENCIA)";

            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") + @"
                            FROM CAMPANHA C
                           INNER JOIN CAMPANHACONDICAOTABELAPRECO CCTP ON CCTP.IDCAMPANHA = C.IDCAMPANHA
                                                                      AND " + SDATETIME + @" BETWEEN CCTP.DATAHORAINICIOVIGENCIA AND COALESCE(CCTP.DATAHORAFIMVIGENCIA, " + SDATETIME + @") 
                           INNER JOIN CONDICAOTABELAPRECO CTP ON CTP.IDCONDICAOTABELAPRECO = CCTP.IDCONDICAOTABELAPRECO
                                                             AND " + SDATETIME + @" BETWEEN CTP.DATAINICIOVIGENCIA AND COALESCE(CTP.DATAFIMVIGENCIA, " + SDATETIME + @") 
                           INNER JOIN CONDICAODEPAGAMENTO CDP ON CDP.IDCONDICAODEPAGAMENTO = CTP.IDCONDICAODEPAGAMENTO
                                                             AND " + SDATETIME + @" BETWEEN CDP.DATAINICIOVIGENCIA AND COALESCE(CDP.DATAFIMVIGENCIA, " + SDATETIME + @") 
                                                             AND CDP.IDGRUPOEMPRESARIAL = C.IDGRUPOEMPRESARIAL
                           INNER JOIN TABELADEPRECO TDP ON TDP.IDTABELADEPRECO = CTP.IDTABELADEPRECO
                                                       AND " + SDATETIME + @" BETWEEN TDP.DATAINICIOVIGENCIA AND COALESCE(TDP.DATAFIMVIGENCIA, " + SDATETIME + @") 
                                                       AND TDP.IDGRUPOEMPRESARIAL = C.IDGRUPOEMPRESARIAL
                           WHERE 1 = 1 
                             AND " + SDATETIME + @" BETWEEN C.DATAHORAINICIOVIGENCIA AND COALESCE(C.DATAHORAFIMVIGENCIA, " + SDATETIME + @") 
                             AND C.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";

            oSQL.ParamByName["DATAREFERENCIA"] = Data.ToString(SPDTFMT, CultureInfo.InvariantCulture);
            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
            // The optional filters come after the business-group condition, so each begins with
            // AND. A filter's clause and its parameter are added together.
            if (IDTabelaDePreco != null)
            {
                oSQL.SQL += " AND TDP.IDTABELADEPRECO = @IDTABELADEPRECO ";
                oSQL.ParamByName["IDTABELADEPRECO"] = IDTabelaDePreco;
            }

            if (IDCondicaoDePagamento != null)
            {
                oSQL.SQL += " AND CDP.IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO ";
                oSQL.ParamByName["IDCONDICAODEPAGAMENTO"] = IDCondicaoDePagamento;
            }
        }
    }
}
