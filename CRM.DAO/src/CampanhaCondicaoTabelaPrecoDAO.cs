/*
 * Reads and writes the links between a campaign and a payment-condition/price-table pair
 * (CAMPANHACONDICAOTABELAPRECO); saving and deleting are delegated to the AbstractDAO base. Each
 * query opens its own SQL object from Contexto.Util inside a using block, bound to the
 * TransactionDB given to the constructor. Reads that join CONDICAOTABELAPRECO, CONDICAODEPAGAMENTO
 * and TABELADEPRECO build a display text from the payment-condition and price-table descriptions.
 * The three list reads also compute a VIGENTE flag. GetCondicaoTabelaPrecoVigente checks whether
 * another campaign already uses the same pair within the given dates, and the two
 * GetCampanhaCondicaoTabelaPreco methods resolve a pair to its CONDICAOTABELAPRECO id.
 */
using Drarator.Commom;
using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class CampanhaCondicaoTabelaPrecoDAO : AbstractDAO<Campanhacondicaotabelapreco>
    {
        /// <summary>
        /// Both arguments are optional and are handed to the base class; the queries below read
        /// TransactionDB from it.
        /// </summary>
        public CampanhaCondicaoTabelaPrecoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Returns a list even though the filter is the link's own id, so callers get zero or one
        /// element. The persisted columns are qualified with the CCT alias because the joined
        /// tables also carry columns such as DESCRICAO.
        /// </summary>
        public List<Campanhacondicaotabelapreco> Get(long IDCampanhaCondicaoTabelaPreco)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // VIGENTE is true when now lies between the start and the end, with a null end
                // replaced by now. An open-ended link that started an hour ago is in force; one
                // starting tomorrow is not. The inner joins drop any link whose pair, payment
                // condition or price table row is missing.
                oSQL.SQL = string.Format(
                    @"SELECT {0},
                                     CP.DESCRICAO || ' - ' || TP.DESCRICAO AS CONDICAOTABELAPRECO,
                                     CURRENT_TIMESTAMP BETWEEN CCT.DATAHORAINICIOVIGENCIA AND COALESCE(CCT.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP) VIGENTE
                                FROM CAMPANHACONDICAOTABELAPRECO CCT
                               INNER JOIN CONDICAOTABELAPRECO CTP ON (CTP.IDCONDICAOTABELAPRECO = CCT.IDCONDICAOTABELAPRECO)
                               INNER JOIN CONDICAODEPAGAMENTO CP ON (CP.IDCONDICAODEPAGAMENTO = CTP.IDCONDICAODEPAGAMENTO)
                               INNER JOIN TABELADEPRECO TP ON (TP.IDTABELADEPRECO = CTP.IDTABELADEPRECO)
                               WHERE CCT.IDCAMPANHACONDICAOTABELAPRECO = @IDCAMPANHACONDICAOTABELAPRECO",
                             GetStringPersistableAttributes("CCT")
                );

                oSQL.ParamByName["IDCAMPANHACONDICAOTABELAPRECO"] = IDCampanhaCondicaoTabelaPreco;

                return oSQL.Open<Campanhacondicaotabelapreco>();
            }
        }

        /// <summary>
        /// Unlike Get, this reads the table without joins, so the CONDICAOTABELAPRECO display text
        /// is not selected, and it returns every link of every campaign.
        /// </summary>
        public List<Campanhacondicaotabelapreco> GetList()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @",
                                     CURRENT_TIMESTAMP BETWEEN DATAHORAINICIOVIGENCIA AND COALESCE(DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP) VIGENTE
                                FROM CAMPANHACONDICAOTABELAPRECO";

                return oSQL.Open<Campanhacondicaotabelapreco>();
            }
        }

        /// <summary>
        /// Same query as Get, filtered by campaign instead of by link id. Links whose joined rows
        /// are missing are left out.
        /// </summary>
        public List<Campanhacondicaotabelapreco> GetListPorCampanha(long IDCampanha)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = string.Format(
                    @"SELECT {0},
                                     CP.DESCRICAO || ' - ' || TP.DESCRICAO AS CONDICAOTABELAPRECO,
                                     CURRENT_TIMESTAMP BETWEEN CCT.DATAHORAINICIOVIGENCIA AND COALESCE(CCT.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP) VIGENTE
                                FROM CAMPANHACONDICAOTABELAPRECO CCT
                               INNER JOIN CONDICAOTABELAPRECO CTP ON (CTP.IDCONDICAOTABELAPRECO = CCT.IDCONDICAOTABELAPRECO)
                               INNER JOIN CONDICAODEPAGAMENTO CP ON (CP.IDCONDICAODEPAGAMENTO = CTP.IDCONDICAODEPAGAMENTO)
                               INNER JOIN TABELADEPRECO TP ON (TP.IDTABELADEPRECO = CTP.IDTABELADEPRECO)
                               WHERE CCT.IDCAMPANHA = @IDCAMPANHA",
                             GetStringPersistableAttributes("CCT")
                );

                oSQL.ParamByName["IDCAMPANHA"] = IDCampanha;

                return oSQL.Open<Campanhacondicaotabelapreco>();
            }
        }

        /// <summary>
        /// Returns true when at least one link of a different campaign uses the same
        /// CONDICAOTABELAPRECO and starts at or after DataHoraInicioVigencia. The rows are mapped
        /// to CondicaoTabelaPreco only to be counted. A null DataHoraInicioVigencia makes the &gt;=
        /// comparison unknown in SQL, so no row matches and the result is false.
        /// </summary>
        public bool GetCondicaoTabelaPrecoVigente(long IDCampanha, long IDCondicaoTabelaPreco, DateTime? DataHoraInicioVigencia, DateTime? DataHoraFinalVigencia)
        {
            using (var query = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                query.SQL = @"SELECT CVTP.IDCAMPANHA, 
                                     CTP.IDCONDICAOTABELAPRECO,
                                     CP.DESCRICAO || ' - ' || TP.DESCRICAO AS DESCRICAO
                                FROM CONDICAOTABELAPRECO CTP
                               INNER JOIN CONDICAODEPAGAMENTO CP ON(CP.IDCONDICAODEPAGAMENTO = CTP.IDCONDICAODEPAGAMENTO)
                               INNER JOIN TABELADEPRECO TP ON(TP.IDTABELADEPRECO = CTP.IDTABELADEPRECO)
                               INNER JOIN CAMPANHACONDICAOTABELAPRECO CVTP ON CVTP.IDCONDICAOTABELAPRECO = CTP.IDCONDICAOTABELAPRECO
                               INNER JOIN CAMPANHA C ON C.IDCAMPANHA = CVTP.IDCAMPANHA
                               WHERE CVTP.DATAHORAINICIOVIGENCIA >= @DATAHORAINICIOVIGENCIA ";

                // This clause and the binding of DATAHORAFIMVIGENCIA further down use the same
                // HasValue test and must stay in step, or @DATAHORAFIMVIGENCIA is referenced
                // without a value. When an end is given, the other link must also start no later
                // than that end.
                if (DataHoraFinalVigencia.HasValue)
                {
                    query.SQL += @" AND CVTP.DATAHORAINICIOVIGENCIA <= @DATAHORAFIMVIGENCIA 
                                    AND (CVTP.DATAHORAFIMVIGENCIA >= @DATAHORAFIMVIGENCIA OR CVTP.DATAHORAFIMVIGENCIA <= @DATAHORAFIMVIGENCIA OR CVTP.DATAHORAFIMVIGENCIA IS NULL ) ";
                }

                // Excluding the caller's own campaign keeps a campaign from matching its own link
                // when it is saved again.
                query.SQL += @" AND CVTP.IDCAMPANHA <> @IDCAMPANHA
                               AND CTP.IDCONDICAOTABELAPRECO = @IDCONDICAOTABELAPRECO ";



                query.ParamByName["DATAHORAINICIOVIGENCIA"] = DataHoraInicioVigencia;

                if (DataHoraFinalVigencia.HasValue)
                {
                    query.ParamByName["DATAHORAFIMVIGENCIA"] = DataHoraFinalVigencia;
                }
                query.ParamByName["IDCAMPANHA"] = IDCampanha;
                query.ParamByName["IDCONDICAOTABELAPRECO"] = IDCondicaoTabelaPreco;

                var retorno = query.Open<CondicaoTabelaPreco>();
                // A null result and an empty one both mean no other campaign matched.
                return retorno == null || retorno.Count == 0 ? false : true;
            }
        }

        /// <summary>
        /// Deletion by id is done by the base Remove.
        /// </summary>
        public void Remover(long IDCampanhaCondicaoTabelaPreco)
        {
            this.Remove(IDCampanhaCondicaoTabelaPreco);
        }

        public void Salvar(Campanhacondicaotabelapreco CampanhaCondicaoTabelaPreco)
        {
            this.SaveChanges(CampanhaCondicaoTabelaPreco);
        }

        /// <summary>
        /// Reads CONDICAOTABELAPRECO rather than the campaign link table. It returns the id of the
        /// row that pairs the given price table with the given payment condition, ignoring
        /// campaigns and validity dates. Parameters are bound by name, so their order here does not
        /// matter.
        /// </summary>
        public long GetCampanhaCondicaoTabelaPreco(long IDTabelaDePreco, long IDCondicaoDePagamento)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @" SELECT IDCONDICAOTABELAPRECO FROM CONDICAOTABELAPRECO 
                              WHERE 
                                IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO AND 
                                IDTABELADEPRECO = @IDTABELADEPRECO";

                oSQL.ParamByName["IDCONDICAODEPAGAMENTO"] = IDCondicaoDePagamento;
                oSQL.ParamByName["IDTABELADEPRECO"] = IDTabelaDePreco;

                return oSQL.OpenFirstOrDefault<long>();
            }
        }

        /// <summary>
        /// Async twin of GetCampanhaCondicaoTabelaPreco with the same SQL; keep both texts
        /// identical when changing either.
        /// </summary>
        public async Task<long> GetCampanhaCondicaoTabelaPrecoAsync(long IDTabelaDePreco, long IDCondicaoDePagamento)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @" SELECT IDCONDICAOTABELAPRECO FROM CONDICAOTABELAPRECO 
                              WHERE 
                                IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO AND 
                                IDTABELADEPRECO = @IDTABELADEPRECO";

                oSQL.ParamByName["IDCONDICAODEPAGAMENTO"] = IDCondicaoDePagamento;
                oSQL.ParamByName["IDTABELADEPRECO"] = IDTabelaDePreco;

                return await oSQL.OpenFirstOrDefaultAsync<long>(false);
            }
        }
    }
}
